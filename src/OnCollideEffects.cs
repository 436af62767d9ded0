using UnityEngine;

public class OnCollideEffects : MonoBehaviour {

	public bool DeactivateOnCollide;
	public bool Die;
	public bool DamageOther;
	public float DamageAmount;

	public bool Active = true;

	[SerializeField]
	public float DamageEveryXSeconds;

	private float DamageTime;
	
	void OnTriggerEnter(Collider other)
	{
		// Only entry effects are gated; stay damage continues after deactivation.
		if(!Active) return;

		if(DeactivateOnCollide)
			Active = false;
		if(Die)
			gameObject.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
		if(DamageOther)
		{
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
			// The timer runs at 0.75 of real time and is shared by every player inside, so an
			// interval of 3 hits about every 4 seconds.
			DamageTime += Time.deltaTime  * 0.75f;
			if (DamageEveryXSeconds <= DamageTime )
			{
				other.gameObject.SendMessage ("OnDamage", new DamageInfo (DamageAmount, gameObject), SendMessageOptions.DontRequireReceiver);
				print (DamageAmount);
				DamageTime = 0;
			}
		}
		
	}
}
