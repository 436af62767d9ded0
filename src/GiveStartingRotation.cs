/*
 * Spins its Rigidbody once at Start with a torque taken from StartingRotation, in local axes.
 */
using UnityEngine;

public class GiveStartingRotation : MonoBehaviour {

    [SerializeField]
    private Vector3 StartingRotation;

	// Use this for initialization
	void Start () {
        gameObject.GetComponent<Rigidbody>().AddRelativeTorque(StartingRotation);
	}
}
