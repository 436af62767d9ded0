using UnityEngine;

/// <summary>
/// Empty behaviour; it does nothing when attached.
/// </summary>
public class OnDeath : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
