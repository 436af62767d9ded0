/*
 * Holds this object facing world forward, upright, each frame, and relays look and gaze-averted
 * messages to its parent as proxy messages needing no receiver.
 */
using UnityEngine;

public class AlwaysPointUp : MonoBehaviour {
    
	
	// Update is called once per frame
	void Update () {
        gameObject.transform.LookAt(transform.position+Vector3.forward, Vector3.up);
    }

    void OnLookedAt(GameObject col)
    {
        gameObject.transform.parent.SendMessage("OnLookedAtProxy", col, SendMessageOptions.DontRequireReceiver);
    }

    void OnGazeAverted(GameObject col)
    {
        gameObject.transform.parent.SendMessage("OnGazeAvertedProxy", col, SendMessageOptions.DontRequireReceiver);
    }

}
