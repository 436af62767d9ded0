using UnityEngine;

public class Heal : MonoBehaviour
{
	[System.NonSerialized] public GameObject Target;
	public void ShieldTarget() { }
}
