/*
 * Replaces the owner's held gun with a newly generated one as a behaviour-tree leaf. Initialize
 * caches the GunShaker object under the owner's Shaker/World Camera/GunShaker child path.
 * EnterBehavior destroys any Gun below it, builds and attaches the new weapon through EquipGun,
 * and reports Success straight away.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(OrientTowardsTarget))]
[RequireComponent(typeof(Aggro))]
[RequireComponent(typeof(Sensing))]
public class LEF_EquipGun : BTNode
{
    #region fields

    [System.NonSerialized]
    public GameObject GunShaker;

    #endregion
    #region initialisation

    public LEF_EquipGun ()
	{

	}
	
	public override void Initialize(params object[] objs)
    {
        base.Initialize(objs);
        // FindChild returns null for a missing child, so a missing link in this path makes the
        // next call throw.
        GunShaker = Owner.transform.FindChild("Shaker").FindChild("World Camera").FindChild("GunShaker").gameObject;
    }
    #endregion

    #region reaction
    public override void EnterBehavior()
    {
        // destroy old gun
        Gun oldGun = GunShaker.GetComponentInChildren<Gun>();
        if (oldGun != null)
        {
            // Unity defers Destroy to the end of the frame, so the old gun is still a child while
            // EquipGun runs.
            GameObject.Destroy(oldGun.gameObject);
        }
        EquipGun();
        SetStatus(BT_Status.Success);
    }

    public override void ExitBehavior()
    {
        SetStatus(BT_Status.Fail);
    }

    public override BT_Status Update()
    {
        return SetStatus(BT_Status.Success);
    }
    #endregion reaction

    public void EquipGun()
    {
        // generate new weapon
        GameObject newWeapon = WeaponGenerator.Generate_Weapon(GameInfoManager.Difficulty, GunShaker.transform.position);

        Transform self = Owner.transform;
        Transform shaker = self.FindChild("Shaker");
        Transform worldCamera = shaker.FindChild("World Camera");
        Transform gunShaker = worldCamera.FindChild("GunShaker");
        newWeapon.transform.SetParent(gunShaker);
        // The weapon is kinematic so that physics, such as gravity, does not move it away from its
        // parent.
        newWeapon.GetComponent<Rigidbody>().isKinematic = true;
        newWeapon.transform.localPosition = AuthorityWeaponPositions.GetPrimaryWeaponPosition();
        Gun newGun = newWeapon.GetComponent<Gun>();
        newGun.Owner = Owner;
        newGun.OwnerCamera = worldCamera.gameObject;
        WeaponPickup wp = newWeapon.GetComponent<WeaponPickup>();
        wp.Owner = Owner;
        wp.transform.parent = gunShaker;
        wp.transform.forward = gunShaker.transform.forward;
        
        newWeapon.SendMessage("OnEquip");
        // With DontRequireReceiver a missing handler is ignored; the SetScope send below has no
        // such option, so Unity logs an error if nothing receives it.
        wp.SendMessage("OnPickingUp",SendMessageOptions.DontRequireReceiver);
        wp.SendMessage("SetScope", false);
        Owner.SendMessage("OnAdd", newWeapon, SendMessageOptions.DontRequireReceiver);
    }
}
