using UnityEngine;

/// <summary>
/// Pushes its object by the forces it is given; each push fades out over a fraction of a second.
/// </summary>
public class ImpactReciever : MonoBehaviour
{
	float Mass = 3f;
	Vector3 Impact;

	public void AddForce(Vector3 force)
	{
		Impact += force / Mass;
	}

	void Update()
	{
		transform.position += Impact * Time.deltaTime;
		Impact = Vector3.Lerp(Impact, Vector3.zero, 5f * Time.deltaTime);
	}
}
