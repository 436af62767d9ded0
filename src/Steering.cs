using UnityEngine;
using System.Collections;

public enum LookEnum
{
	Oriented,
	Unoriented
}

/// <summary>
/// Walks the owner straight to its destination over the ground (the navmesh agent's part), facing
/// the way it walks while Oriented, and raises ArrivalEvent once within ArrivalRadius.
/// </summary>
public class Steering : MonoBehaviour
{
	public delegate void ArrivalDelegate(Vector3 pos);
	public event ArrivalDelegate ArrivalEvent;
	public LookEnum LookMode;
	public float Speed = 3f;
	public float ArrivalRadius = 0.5f;
	public float Deceleration = 10f;

	private Vector3 Destination;
	private bool Moving;
	private Vector3 Velocity;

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
		while (!Moving && Velocity != Vector3.zero)
		{
			Velocity = Vector3.MoveTowards(Velocity, Vector3.zero, Deceleration * Time.deltaTime);
			transform.position += Velocity * Time.deltaTime;
			yield return null;
		}
	}

	void Update()
	{
		if (!Moving)
			return;
		Vector3 toGo = Destination - transform.position;
		toGo.y = 0;
		if (toGo.magnitude <= ArrivalRadius)
		{
			Moving = false;
			Velocity = Vector3.zero;
			if (ArrivalEvent != null)
				ArrivalEvent(Destination);
			return;
		}
		Velocity = toGo.normalized * Speed;
		transform.position += Vector3.ClampMagnitude(Velocity * Time.deltaTime, toGo.magnitude);
		if (LookMode == LookEnum.Oriented)
			transform.forward = toGo;
	}
}
