using UnityEngine;
using System.Collections.Generic;

public struct FearInfo
{
	public float amount;
	public GameObject who;
	public Sides faction;
	
	public FearInfo(float _amount = 1f, GameObject _who = null, Sides _faction = Sides.Nobody)
	{
		amount = _amount;
		who = _who;
		faction = _faction;
	}
}

/// <summary>
/// Fear rises on hits from other factions, is capped at 100 and decays each frame. Reaching
/// PanicThreshold panics and reaching zero calms.
/// </summary>
[RequireComponent (typeof(Faction))]
public class Fear : MonoBehaviour
{
	
	#region Events
	public delegate void FearDelegate();
	public event FearDelegate PanicEvent;
	public event FearDelegate CalmedEvent;
	#endregion
	
	private Faction _Faction;
	//The amount of fear this entity currently has
	[System.NonSerialized]
	public float FearTotal;
	[System.NonSerialized]
	public bool Panicking;
	
	/// <summary>
	/// Must be at most 100, or panic can never happen, since FearTotal is capped there.
	/// </summary>
	public float PanicThreshold = 50; //Where the entitiy freaks the crap out
	public float FearDecayRate = 10; //How fast the fear goes down per second
	[System.NonSerialized]
	public List<GameObject> ScaryThings = new List<GameObject>();
	
	void Start()
	{
		_Faction = GetComponent<Faction>();
	}
	
	/// <summary>
	/// Causes fear.
	/// </summary>
	/// <param name='info'>
	/// Information.
	/// </param>
	void OnFear(ref FearInfo info)
	{
		// Hits tagged with this entity's own faction are ignored.
		if (info.faction == _Faction.Side)
		{ 
			return;
		}
		
		FearTotal += info.amount;
		// who defaults to null, and entries can repeat. The list only empties on calming.
		ScaryThings.Add(info.who);
		FearTotal = Mathf.Min(FearTotal, 100); //We cap it at 100
		
		// Checked on every hit, so PanicEvent fires again for each hit while fear is at or above
		// the threshold.
		if (FearTotal >= PanicThreshold) 
		{
			Panic(); //Panic!
		}
	}
	
	/// <summary>
	/// Causes fear in all targets around you.
	/// </summary>
	/// <param name='info'>
	/// Information.
	/// </param>
	public static void CauseFear(Vector3 center, float radius, ref FearInfo info, bool debugDraw = false)
	{
		Collider[] hitColliders = Physics.OverlapSphere(center, radius);
		foreach (Collider hitCollider in hitColliders)
		{
			// Sent once per collider, so an object with several colliders in range is scared
			// several times.
			hitCollider.gameObject.SendMessage("OnFear", info, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (FearTotal > 0) 
		{
			// At the default rate of 10, a full 100 drains in 10 seconds.
			FearTotal -= FearDecayRate * Time.deltaTime;
			// Fires only on the frame fear crosses zero. A slightly negative total then stops
			// further decay.
			if (FearTotal <= 0) 
			{
				CalmDown();
			}
		}
	}
	
	void Panic()
	{
		//Send out event.
		if (PanicEvent != null)
		{
			PanicEvent();
		}
		
		Panicking = true;
	}
	
	void CalmDown()
	{
		//Send out event.
		if (CalmedEvent != null)
		{
			CalmedEvent();
		}
		
		Panicking = false;
		ScaryThings.Clear();
	}
}
