using UnityEngine;
using System.Collections;

public enum LookEnum
{
	Oriented,
	Unoriented
}

public class Steering : MonoBehaviour
{
	public delegate void ArrivalDelegate(Vector3 pos);
	public event ArrivalDelegate ArrivalEvent;
	public LookEnum LookMode;

	public void SetDestination(Vector3 destination) { }
	public void Brake() { }
	public IEnumerator BrakingCoroutine() { yield break; }
}
