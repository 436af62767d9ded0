using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(Sensing))]
[RequireComponent(typeof(OrientTowardsTarget))]
[RequireComponent(typeof(Aggro))]
public class LEF_ShootAtAuto : BTNode
{
    private Sensing _Sensing;
    private Aggro _Aggro;
    private OrientTowardsTarget _OrientTowards;

    [System.NonSerialized]
    public Gun Weapon;
    [System.NonSerialized]
    public GameObject GunShaker;

    private float XTargetOffset;
    private float YTargetOffset;

    public float AngleMaximum = 120.0f;
    public float TurnSpeed = 180.0f;
    public float Inaccuracy = 20.0f;

    public int BulletsPerBurst = 8;
    public int BurstDeviation = 3;

    private bool Shooting;
    private IEnumerator Burst;

	public LEF_ShootAtAuto()
	{

	}
	
	public override void Initialize(params object[] objs)
    {
        base.Initialize(objs);
        _Sensing = Owner.GetComponent<Sensing>();
        _Aggro = Owner.GetComponent<Aggro>();
        _OrientTowards = Owner.GetComponent<OrientTowardsTarget>();

        // Subscribed once for the node's lifetime. Both handlers ignore events unless the node is
        // Running.
        _Sensing.LostObject += ObjectLostReaction;
        _Aggro.AggroLost += AggroLostReaction;
    }

    /// <summary>
    /// On Enter behavior:
    /// - Finds the Owner's weapon.
    /// - Picks a random aiming offset.
    /// - Sets the steering to unoriented looking.
    /// </summary>
    public override void EnterBehavior()
    {
        SetStatus(BT_Status.Running);
        Shooting = false;

        FindWeapon();
        // Inaccuracy is in degrees. Multiplying by π/360 gives half that angle in radians, so 20
        // gives an offset within ±0.1745 rad, which is ±10°.
        XTargetOffset = UnityEngine.Random.Range(-Inaccuracy, Inaccuracy) * Mathf.PI / 360f;
        YTargetOffset = UnityEngine.Random.Range(-Inaccuracy, Inaccuracy) * Mathf.PI / 360f;

        // Taking over control from Steering
        Steering steering = Owner.GetComponent<Steering>();
        if (steering != null)
        {
            // Nothing in this node sets the look mode back on exit.
            steering.LookMode = LookEnum.Unoriented;
        }
    }

    /// <summary>
    /// On Exit behavior:
    /// - Stops coroutine.
    /// </summary>
    public override void ExitBehavior()
    {
        BTree.Agent.StopCoroutine(Burst);
        SetStatus(BT_Status.Fail);
        // Clearing the flag lets the next entry or Update start a fresh burst.
        Shooting = false;
    }

    /// <summary>
    /// Callback from detection that aborts shooting when the target is lost.
    /// </summary>
    /// <param name="obj">GameObject that was lost.</param>
    private void ObjectLostReaction(GameObject obj)
    {
        if (CurrStatus != BT_Status.Running)
            return;

        // Only losing sight of the aggro target aborts. Other lost objects are ignored.
        if (obj == _Aggro.Target)
        {
            ExitBehavior();
        }
    }

    private void AggroLostReaction(GameObject obj)
    {
        if (CurrStatus != BT_Status.Running)
            return;

        ExitBehavior();
    }

    /// <summary>
    /// Sets the weapon orientation to face towards the target.
    /// </summary>
    private void RotateGunTowardsTarget()
    {
        Vector3 targetDirection = (BTree.Target.transform.position - Weapon.transform.position).normalized;
        targetDirection = Vector3.RotateTowards(targetDirection, Owner.transform.right, XTargetOffset, 0);
        targetDirection = Vector3.RotateTowards(targetDirection, Owner.transform.up, YTargetOffset, 0);
        
        Vector3 RotationLimit = Vector3.RotateTowards(Owner.transform.forward, Owner.transform.right, AngleMaximum * 0.5f * Mathf.Deg2Rad, 0);
        if (Vector3.Dot(targetDirection, Owner.transform.forward) <= Vector3.Dot(RotationLimit, Owner.transform.forward))
        {
            targetDirection = RotationLimit;	
        }
        Weapon.transform.forward = Vector3.RotateTowards(Weapon.transform.forward, targetDirection, TurnSpeed * Mathf.Deg2Rad * Time.deltaTime, 0);
    }

    /// <summary>
    /// On update:
    /// - Starts coroutine to fire weapon.
    /// </summary>
    /// <returns>Coroutine status.</returns>
    public override BT_Status Update()
    {
        // The weapon is looked up again while missing, for example right after a new gun was
        // equipped.
        if (Weapon == null)
            FindWeapon();
        if (BTree.Target == null)
            return SetStatus(BT_Status.Fail);
        RotateGunTowardsTarget();
	
        if (!Shooting)
        {
            // StartCoroutine runs BurstFire up to its first yield, so Shooting is already true
            // when this returns. This allows only one burst at a time.
            BTree.Agent.StartCoroutine(Burst = BurstFire());
        }
        return CurrStatus;

    }

    /// <summary>
    /// Tries to fire bullets using the weapon. Returns success when all bullets have been fired.
    /// 
    /// Note: Automatic weapons return false to all shoot calls that are before the cool down time ends.
    /// </summary>
    /// <returns>Coroutine status.</returns>
    private IEnumerator BurstFire()
    {
        Shooting = true;
        // The burst size is Gaussian around BulletsPerBurst and truncated, so 7.9 becomes 7. A
        // result of zero or less succeeds at once.
        int bulletsToFire = (int)Util.GaussRand(BulletsPerBurst, BurstDeviation);

        while (bulletsToFire > 0)
        {
            // Shoot returns false during cooldown, so only shots that actually fired count down
            // the burst.
            if (Weapon.Shoot())
            {
                bulletsToFire--;
            }
            yield return null;
            // Non-automatic weapons wait two frames between attempts instead of one.
            if (!Weapon.Automatic)
                yield return null;
        }

        // Shooting stays true after the burst, so no second burst starts until EnterBehavior
        // resets it.
        SetStatus(BT_Status.Success);
    }

    private void FindWeapon()
    {
        // Uses the same fixed child path as LEF_EquipGun and fails the same way if any link is
        // missing.
        GunShaker = Owner.transform.FindChild("Shaker").FindChild("World Camera").FindChild("GunShaker").gameObject;
        Weapon = GunShaker.GetComponentInChildren<Gun>();
    }
}
