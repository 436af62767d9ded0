using UnityEngine;

/// <summary>
/// Holds no behaviour of its own; Start and Update are both empty.
/// </summary>
public class Hallway : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
