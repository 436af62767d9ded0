using UnityEngine;

/// <summary>
/// A player's two gun slots: the primary in the hand under GunShaker, the secondary stowed behind.
/// </summary>
public class Inventory : MonoBehaviour
{
	public GameObject Primary;
	public GameObject Secondary;

	/// <summary>
	/// Takes the gun into the hand. The old primary becomes the secondary, or is dropped where the
	/// new gun lay when both slots are full.
	/// </summary>
	void OnPickingUp(GameObject pickup)
	{
		if (Primary != null && Secondary == null)
		{
			Secondary = Primary;
			Hold(Secondary, AuthorityWeaponPositions.GetSecondaryWeaponPosition());
		}
		else if (Primary != null)
		{
			Primary.transform.SetParent(null);
			Primary.transform.position = pickup.transform.position;
			Primary.GetComponent<Gun>().Owner = null;
			Primary.GetComponent<WeaponPickup>().Owner = null;
			Primary.SendMessage("OnDropped");
		}
		Primary = pickup;
		Hold(Primary, AuthorityWeaponPositions.GetPrimaryWeaponPosition());
		Gun gun = Primary.GetComponent<Gun>();
		gun.Owner = gameObject;
		gun.OwnerCamera = GetComponent<PlayerController>().MyWorldCamera;
		Primary.GetComponent<WeaponPickup>().Owner = gameObject;
		Primary.SendMessage("OnPickingUp");
		Primary.SendMessage("OnEquip");
		SendMessage("OnAdd", Primary);
	}

	void OnSwap()
	{
		GameObject old = Primary;
		Primary = Secondary;
		Secondary = old;
		if (Secondary != null)
		{
			Hold(Secondary, AuthorityWeaponPositions.GetSecondaryWeaponPosition());
		}
		if (Primary != null)
		{
			Hold(Primary, AuthorityWeaponPositions.GetPrimaryWeaponPosition());
			Primary.SendMessage("OnEquip");
		}
	}

	/// <summary>
	/// Refills the primary gun and uses up the pickup.
	/// </summary>
	void OnAmmoPickup(GameObject pickup)
	{
		if (Primary == null)
		{
			return;
		}
		Primary.GetComponent<Gun>().StartGun();
		SendMessage("OnAmmoUpdate", Primary.GetComponent<Gun>());
		Destroy(pickup);
	}

	void Hold(GameObject gun, Vector3 position)
	{
		Transform gunShaker = GetComponent<PlayerController>().MyWorldCamera.transform.FindChild("GunShaker");
		gun.transform.SetParent(gunShaker);
		gun.transform.localPosition = position;
		gun.transform.localRotation = Quaternion.identity;
	}
}
