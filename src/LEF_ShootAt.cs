/*
 * Fires the CannonLogic found in the owner's children when the node is entered. Each Update keeps
 * aiming it at the tree target's position, and the node succeeds once Charging is false. A lost
 * target fails the node, and exiting clears the animator's ShootBool.
 */
using UnityEngine;

[System.Serializable]
public class LEF_ShootAt : BTNode
{
    private Animator _Animator;
    private CannonLogic Cannon;


    public LEF_ShootAt()
	{

	}
	
	public override void Initialize(params object[] objs)
    {
        base.Initialize(objs);
        _Animator = Owner.GetComponent<Animator>();
        Cannon = Owner.GetComponentInChildren<CannonLogic>();
    }

    public override void EnterBehavior()
    {
        SetStatus(BT_Status.Running);
        Cannon.Shoot();
    }

    public override void ExitBehavior()
    {
        SetStatus(BT_Status.Fail);
        _Animator.SetBool("ShootBool", false);
    }

    /// <summary>
    /// Updates the node state
    /// aims the cannon at the target until it has finished charging
    /// </summary>
    public override BT_Status Update()
    {
        if (BTree.Target == null)
            return SetStatus(BT_Status.Fail);

        Cannon.Target = BTree.Target.transform.position;

        if (Cannon.Charging)
            return CurrStatus;

        return SetStatus(BT_Status.Success);
    }
}
