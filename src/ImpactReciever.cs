using UnityEngine;

/// <summary>
/// Pushes its object's Rigidbody by the forces it is given, as a change of its velocity that the
/// object's own walking and gravity take out again.
/// </summary>
public class ImpactReciever : MonoBehaviour
{
	float Mass = 3f;

	public void AddForce(Vector3 force)
	{
		GetComponent<Rigidbody>().AddForce(force / Mass, ForceMode.VelocityChange);
	}
}
