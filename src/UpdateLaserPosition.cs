/*
 * Each frame moves point 0 of this object's LineRenderer to ShotTo, when set.
 */
using UnityEngine;

public class UpdateLaserPosition : MonoBehaviour {

    public GameObject ShotTo;

    void Start() {
    }

    void Update() {
        if( ShotTo != null ) {
            GetComponent<LineRenderer>().SetPosition( 0, ShotTo.transform.position );
        }
	}
}
