/*
 * Keeps the owner's Heal component shielding the behaviour tree's current target. EnterBehavior
 * hands BTree.Target to Heal and goes Running. Each Update calls ShieldTarget, and a null target
 * fails the node.
 */
using UnityEngine;

[System.Serializable]
public class LEF_HealTarget : BTNode
{
    public float ShieldRange = 10f;

    public string ShieldPrefabName = "Shield";
    public int ShieldHealth = 100;
    public float RechargeTimer = 4f;

    private Heal _Heal;

    private GameObject Shield;
    private LineRenderer Beam;
    private float RechargeTime;

	public LEF_HealTarget ()
	{

	}
	
	public override void Initialize(params object[] objs)
    {
        base.Initialize(objs);
        _Heal = Owner.GetComponent<Heal>();
    }

    public override void EnterBehavior()
    {
        _Heal.Target = BTree.Target;
        SetStatus(BT_Status.Running);
    }

    public override void ExitBehavior()
    {
        SetStatus(BT_Status.Fail);
    }

    /// <summary>
    /// Updates the node state
    /// shields the target
    /// </summary>
    public override BT_Status Update()
    {
        if (BTree.Target == null)
            return SetStatus(BT_Status.Fail);

        _Heal.ShieldTarget();
        // Update itself never sets Success, so the node stays Running until the target is lost or
        // the node is exited.
        return CurrStatus;
    }
}
