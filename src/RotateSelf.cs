using UnityEngine;

public class RotateSelf : MonoBehaviour {

    public float DegreesPerSec = 90;
	
	// Update is called once per frame
	void Update () {
        // Applied each frame without deltaTime, so the turn speed follows the frame rate.
        gameObject.transform.Rotate(new Vector3(0, DegreesPerSec * Mathf.PI / 180, 0));
	}
}
