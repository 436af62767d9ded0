/*
 * Carries out melee attacks. Swing starts the animation, clears FinishedCurrentSwing and starts a
 * four-second fallback timer. MeleePeak, called from outside, picks a target inside a sphere ahead
 * of the hand and sends it an OnDamage message. MeleeFinish ends the swing once and raises
 * MeleeFinished. Either an outside call or the fallback timer can trigger it.
 */
using UnityEngine;
using System.Collections;

public class Melee : MonoBehaviour
{
	public float					Damage = 1.0f;
	public float					Range = 2f;
	public float					HandHeight = 0.8f; // y height

	public float					RecoverTime = 1f;
	[System.NonSerialized] public	GameObject Target;
	private Animator				_Animator;

	private int BitMask = int.MaxValue;

	private IEnumerator				MeleeCoroutine;

	public delegate void MeleeEvent();
	public event MeleeEvent MeleeFinished;

	[System.NonSerialized] public bool FinishedCurrentSwing;

	void Start()
	{
		// The mask leaves out the Ignore Raycast and Guns layers and the attacker's own layer, so
		// the ray in MeleePeak doesn't stop on the attacker itself.
		BitMask = ~(
			1 << LayerMask.NameToLayer ("Ignore Raycast") 
			| 1 << LayerMask.NameToLayer ("Guns")
			| 1 << gameObject.layer
		);
		_Animator = GetComponentInChildren<Animator>();
	}
	
	public GameObject Swing()
	{
		if (_Animator.runtimeAnimatorController != null)
		{
			_Animator.SetTrigger("MeleeTrigger");
			_Animator.SetBool("MeleeBool", true);
		}

		MeleeCoroutine = MeleeFinishBackup();
		StartCoroutine(MeleeCoroutine);
		FinishedCurrentSwing = false;
		return Target;
	}

	IEnumerator MeleeFinishBackup()
	{
		// This is the fallback: if nothing calls MeleeFinish within four seconds, the swing ends
		// here anyway.
		float timer = 4f;
		while (timer > 0f)
		{
			timer -= Time.deltaTime;
			yield return null;
		}
		MeleeFinish();
	}
	
	public void MeleeFinish()
    {
		// Once the flag is set, later calls return at once, so MeleeFinished fires at most once
		// per swing.
		if (FinishedCurrentSwing)
		{
			return;
		}
		FinishedCurrentSwing = true;
		if (MeleeFinished != null)
		{
			MeleeFinished();
		}
		_Animator.SetBool("MeleeBool", false);
		StopCoroutine(MeleeCoroutine);
    }

	public void MeleePeak()
	{
		// find the gameobject in the collider list with the shortest distance
		
		Vector3 dir = transform.forward;
		Vector3 origin = transform.position;origin.y += HandHeight;

		PlayerController p = gameObject.GetComponent<PlayerController>();
		if(p != null)
		{
			dir = p.MyHudCamera.transform.forward;
		}

		// The sphere's centre sits half of Range ahead and its radius is Range. With Range 2, it
		// reaches 3 units forward and 1 unit back, but the raycast below still limits non-player
		// targets to 2 units.
		Collider[] cols = 
			Physics.OverlapSphere(
			                      origin + dir * Range * 0.5f, Range);
		float closestDistance = 9999f;
		foreach (Collider col in cols)
		{
			if (col.gameObject == gameObject)
			{
				continue;
			}
			PlayerController isPlayer = col.gameObject.GetComponent<PlayerController>();
			if (isPlayer != null)
			{
				// Any overlapping player becomes the target at once, with no distance or
				// line-of-sight check, and the search ends.
				Target = col.gameObject;
				break;
			}
			RaycastHit hit;
			// The ray must hit this collider first, before anything else in the way, and must be
			// the closest such hit so far.
			Physics.Raycast(origin, col.transform.position - origin, out hit, Range, BitMask);
			if (hit.collider == col && hit.distance < closestDistance)
			{
				closestDistance = hit.distance;
				Target = hit.collider.gameObject;
			}
		}

		// shoot the damage event at the target
		if (Target != null)
		{
			Target.SendMessage("OnDamage", new DamageInfo(Damage, gameObject), SendMessageOptions.DontRequireReceiver);
		}
		// Target is cleared after each peak, so a later Swing returns null unless something sets
		// it again.
		Target = null;
	}


}
