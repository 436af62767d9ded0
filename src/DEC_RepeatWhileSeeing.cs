/*
 * Decorator that repeats its first child while the owner's Aggro component reports CanSeeTarget,
 * checked at the start of each Update. Losing sight exits the child and fails this node.
 */
using UnityEngine;

/// <summary>
/// Once Entered the decorator will repeat its child until 
/// the target can no longer be seen.
/// </summary>
[RequireComponent(typeof(Sensing))]
[RequireComponent(typeof(Aggro))]
public class DEC_RepeatWhileSeeing : BTNode
{
	private Sensing _Sensing = null;
	private Aggro _Aggro = null;
	
	public override void Initialize(object[] objs)
	{
		base.Initialize(objs);
		_Sensing = Owner.GetComponent<Sensing>();
		_Aggro = Owner.GetComponent<Aggro>();
	}

	public override void EnterBehavior()
	{
		SetStatus(BT_Status.Running);
		foreach(BTNode child in Children)
			child.SetStatus(BT_Status.Entering);
	}
	
	public override void ExitBehavior()
	{
		foreach(BTNode node in Children)
		{
			if(node.CurrStatus == BT_Status.Running)
				node.ExitBehavior();
		}
		SetStatus(BT_Status.Fail);
	}
	
	public override BT_Status Update()
	{
		// Sight is checked before the child ticks, so the child never runs on an update where the
		// target is out of view.
		if(!_Aggro.CanSeeTarget)
		{
			Children[0].ExitBehavior();
			return SetStatus(BT_Status.Fail);
		}
		
		BT_Status ret = Children[0].Update();
		// Finished child runs restart, so the returned status stays Running from EnterBehavior
		// until sight is lost or ExitBehavior sets Fail.
		if(ret != BT_Status.Running)
			Children[0].SetStatus(BT_Status.Entering);
		
		return CurrStatus;
	}
}
