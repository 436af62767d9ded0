using UnityEngine;

public class Aggro : MonoBehaviour
{
	public delegate void AggroEvent(GameObject obj);
	public event AggroEvent AggroLost;
	[System.NonSerialized] public GameObject Target;
	[System.NonSerialized] public bool Aggroed;
	[System.NonSerialized] public bool CanSeeTarget;
}
