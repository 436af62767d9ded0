/*
 * Turns the object to face along its Rigidbody velocity on every physics step.
 */
using UnityEngine;

public class OrientTowardsVelocity : MonoBehaviour {
    void FixedUpdate () {
        Vector3 vel = GetComponent<Rigidbody>().velocity;
        // Below a speed of 0.1, the heading is left unchanged.
        if (vel.sqrMagnitude > 0.01) {
            transform.forward = vel.normalized;
        }
    }
}
