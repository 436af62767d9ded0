/*
 * Reports through InSomething whether this trigger is inside a collider for which Util.IsRelatedTo
 * returns false.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class MuzzleLogic : MonoBehaviour {

	[System.NonSerialized] public bool InSomething;
	
	void OnTriggerEnter(Collider col)
	{
		if (Util.IsRelatedTo(col, transform))
		{
			return;
		}
		InSomething = true;
	}

	void OnTriggerExit(Collider col)
	{
		if (Util.IsRelatedTo(col, transform))
		{
			return;
		}
		// One flag tracks every overlap, so the first such exit clears it, even if other colliders
		// are still inside.
		InSomething = false;
	}

}
