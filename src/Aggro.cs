using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Targets an object of another faction that it senses (the highest Sensable Priority first) or
/// that hurts it. A target out of sense is forgotten after ForgetTime, raising AggroLost.
/// </summary>
public class Aggro : MonoBehaviour
{
	public delegate void AggroEvent(GameObject obj);
	public event AggroEvent AggroLost;
	[System.NonSerialized] public GameObject Target;
	[System.NonSerialized] public bool Aggroed;
	[System.NonSerialized] public bool CanSeeTarget;

	public float ForgetTime = 5f;

	private Faction _Faction;
	private List<GameObject> Seen = new List<GameObject>();
	private float ForgetTimer;

	void Start()
	{
		_Faction = GetComponent<Faction>();
		Sensing sensing = GetComponent<Sensing>();
		sensing.DetectedObject += DetectedObjectResponse;
		sensing.LostObject += LostObjectResponse;
	}

	bool IsFoe(GameObject obj)
	{
		Faction faction = obj.GetComponent<Faction>();
		return faction != null && faction.Side != _Faction.Side;
	}

	void DetectedObjectResponse(GameObject obj)
	{
		if (!IsFoe(obj))
			return;
		Seen.Add(obj);
		if (!CanSeeTarget || obj.GetComponent<Sensable>().Priority > Target.GetComponent<Sensable>().Priority)
			SetTarget(obj, true);
	}

	void LostObjectResponse(GameObject obj)
	{
		Seen.Remove(obj);
		if (obj != Target)
			return;
		// Another foe still in sense takes over, else the target is remembered for ForgetTime.
		if (Seen.Count > 0)
			SetTarget(Seen[0], true);
		else
			SetTarget(obj, false);
	}

	void OnDamage(DamageInfo info)
	{
		if (!CanSeeTarget && info.Damager != null && IsFoe(info.Damager))
			SetTarget(info.Damager, false);
	}

	void SetTarget(GameObject obj, bool seen)
	{
		Target = obj;
		Aggroed = true;
		CanSeeTarget = seen;
		ForgetTimer = ForgetTime;
	}

	void Update()
	{
		if (!Aggroed || CanSeeTarget && Target != null)
			return;
		ForgetTimer -= Time.deltaTime;
		if (ForgetTimer <= 0f || Target == null)
		{
			GameObject lost = Target;
			Target = null;
			Aggroed = false;
			CanSeeTarget = false;
			if (AggroLost != null)
				AggroLost(lost);
		}
	}
}
