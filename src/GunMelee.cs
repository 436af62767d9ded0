/*
 * Handles a gun's melee hit. MeleeAttack only acts while the owning gun is meleeing and no hit has
 * landed yet. The target must be unrelated to this object and carry a Health component. It then
 * gets fear, damage and, if it has a Rigidbody, an impulse with a hit sound. Between uses the box
 * collider starts disabled, and Update keeps this object on its parent while the gun has an owner.
 */
using UnityEngine;

[RequireComponent(typeof(AkGameObj))]
public class GunMelee : MonoBehaviour {
	public Gun owner_;
	
	public bool AlreadyHit;
	
	[SerializeField]
	public string AttackSound;
	
	[SerializeField]
	public string HitSound;
	
	// Use this for initialization
	void Start () {
		GetComponent<BoxCollider> ().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if( owner_.Owner == null ){
			return;
		}
		transform.position = transform.parent.position;
		transform.rotation = transform.parent.rotation;
	}

	void OnTriggerEnter(Collider collider) {
	}
	
	public void MeleeAttack ( Collider collider ){
		if( !owner_.IsMeleeing () ){
			return;
		}
		if( AlreadyHit ){
			return;
		}
		if( Util.IsRelatedTo(collider, gameObject.transform)){
			return;
		}
		if( collider.GetComponent<Health>() == null ){
			return;
		}
		
		AkSoundEngine.PostEvent(AttackSound.ToString(), gameObject);
		
		// Latched before damage is sent, so any further call to MeleeAttack returns early until
		// AlreadyHit is cleared again.
		AlreadyHit = true;
		owner_.SendMessage ("CauseFear", transform.position, SendMessageOptions.DontRequireReceiver);
		
		collider.gameObject.SendMessage( "OnDamage", new DamageInfo( owner_.MeleeDamage, owner_.Owner ), SendMessageOptions.DontRequireReceiver);
		
		Rigidbody rigidbodyComponent = collider.gameObject.GetComponent<Rigidbody> ();
		
		if( rigidbodyComponent != null ){
			// Points from the gun's owner to the target, so a target 3 units straight ahead with
			// MeleeForce 10 is pushed forward with an impulse of 10.
			Vector3 force = (collider.transform.position - owner_.transform.position).normalized * owner_.MeleeForce;
			rigidbodyComponent.AddForce( force, ForceMode.Impulse);
			
			AkSoundEngine.PostEvent(HitSound.ToString(), gameObject);
		}
	}
}
