using UnityEngine;

public class RotateSelf : MonoBehaviour {

    public float DegreesPerSec = 90;
	
	// Update is called once per frame
	void Update () {
        gameObject.transform.Rotate(new Vector3(0, DegreesPerSec * Time.deltaTime, 0));
	}
}
