/*
 * Keeps the rigidbody moving at a fixed Speed each physics step, changing only its direction.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MaintainVelocity : MonoBehaviour {
  Rigidbody _RigidBody;
  public float Speed = 5f;

  void Start () {
    _RigidBody = GetComponent<Rigidbody>();
  }
  void FixedUpdate () {
    _RigidBody.velocity = Speed * _RigidBody.velocity.normalized;
  }
}
