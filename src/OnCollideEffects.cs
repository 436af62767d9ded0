/*
 * Applies effects when something touches this trigger collider. On entry it can disable further
 * entry effects, send a death message to its own object, and damage every "Player"-tagged object
 * within 2 units. While a player stays inside, it damages that player each time the player's own
 * timer reaches the interval. Active gates only the entry effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnCollideEffects : MonoBehaviour {

	public bool DeactivateOnCollide;
	public bool Die;
	public bool DamageOther;
	public float DamageAmount;

	public bool Active = true;

	[SerializeField]
	public float DamageEveryXSeconds;

	/// <summary>
	/// Keyed by player object; entries are never removed, so a re-entering player keeps its partial
	/// time.
	/// </summary>
	private Dictionary<GameObject, float> DamageTimes = new Dictionary<GameObject, float>();
	
	void OnTriggerEnter(Collider other)
	{
		if(!Active) return;

		if(DeactivateOnCollide)
			Active = false;
		if(Die)
			gameObject.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
		if(DamageOther)
		{
			// Centred on this object, not on `other`, so a non-player entering can still hurt
			// nearby players.
			Collider[] cols = Physics.OverlapSphere(transform.position, 2f);
			
			foreach (Collider item in cols)
			{
				if(item.gameObject.tag == "Player")
				{
					item.gameObject.SendMessage("OnDamage", new DamageInfo(DamageAmount, gameObject), SendMessageOptions.DontRequireReceiver);

				}
			}
		}
	}

	void OnTriggerStay (Collider other) {

		if (other.gameObject.tag == "Player") 
		{
			// Each player inside has a timer; it runs at 0.75 of real time, so an interval of 3
			// hits about every 4 seconds.
			float DamageTime;
			// A missing entry leaves DamageTime at 0, so a new player's timer starts from zero.
			DamageTimes.TryGetValue(other.gameObject, out DamageTime);
			DamageTime += Time.deltaTime  * 0.75f;
			// An interval of 0 or less fires every frame.
			if (DamageEveryXSeconds <= DamageTime )
			{
				other.gameObject.SendMessage ("OnDamage", new DamageInfo (DamageAmount, gameObject), SendMessageOptions.DontRequireReceiver);
				print (DamageAmount);
				DamageTime = 0;
			}
			DamageTimes[other.gameObject] = DamageTime;
		}
		
	}
}
