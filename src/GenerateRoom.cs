/*
 * Component with no behaviour; both Unity callbacks are empty.
 */
using UnityEngine;

public class GenerateRoom : MonoBehaviour {

    void Start() {

    }
	void Update () {
	
	}
}
