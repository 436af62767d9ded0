using UnityEngine;
using System.Collections;

public enum LookEnum
{
	Oriented,
	Unoriented
}

/// <summary>
/// Walks the owner straight to its destination over the ground (the navmesh agent's part) through
/// its Rigidbody's velocity, gaining speed at Acceleration up to Speed (so a body slowed each frame
/// stays slow), facing the way it walks while Oriented, and raises ArrivalEvent once within
/// ArrivalRadius.
/// </summary>
public class Steering : MonoBehaviour
{
	public delegate void ArrivalDelegate(Vector3 pos);
	public event ArrivalDelegate ArrivalEvent;
	public LookEnum LookMode;
	public float Speed = 3f;
	public float ArrivalRadius = 0.5f;
	public float Deceleration = 10f;
	public float Acceleration = 8f;

	private Vector3 Destination;
	private bool Moving;

	public void SetDestination(Vector3 destination)
	{
		Destination = destination;
		Moving = true;
	}

	public void Brake()
	{
		Moving = false;
		StartCoroutine(BrakingCoroutine());
	}

	/// <summary>
	/// Slows the owner to a stop unless a new destination is set meanwhile.
	/// </summary>
	public IEnumerator BrakingCoroutine()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		while (!Moving && body.velocity != Vector3.zero)
		{
			body.velocity = Vector3.MoveTowards(body.velocity, Vector3.zero, Deceleration * Time.deltaTime);
			yield return null;
		}
	}

	void Update()
	{
		if (!Moving)
			return;
		Rigidbody body = GetComponent<Rigidbody>();
		Vector3 toGo = Destination - transform.position;
		toGo.y = 0;
		if (toGo.magnitude <= ArrivalRadius)
		{
			Moving = false;
			body.velocity = Vector3.up * body.velocity.y;
			if (ArrivalEvent != null)
				ArrivalEvent(Destination);
			return;
		}
		float speed = Mathf.Min(Speed, new Vector3(body.velocity.x, 0, body.velocity.z).magnitude + Acceleration * Time.deltaTime);
		body.velocity = toGo.normalized * speed + Vector3.up * body.velocity.y;
		if (LookMode == LookEnum.Oriented)
			transform.forward = toGo;
	}
}
