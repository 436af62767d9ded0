/*
 * Keeps one Daemon-tagged object: on Start, this object destroys itself if any other object tagged
 * Daemon exists.
 */
using UnityEngine;

public class Omnipresent : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
	    GameObject[] go_Daemons = GameObject.FindGameObjectsWithTag("Daemon");
        foreach(GameObject daemon in go_Daemons)
        {
            if(daemon != gameObject)
            {
                Destroy(gameObject);
            }
        }
	}
}
