/*
 * Decorator that keeps restarting its first child while the owner's Aggro component reports
 * Aggroed. It fails once aggro is gone, either through the AggroLost event or through the check at
 * the start of each Update, which also exits the child.
 */
using UnityEngine;

/// <summary>
/// Once Entered the decorator will repeat its child until 
/// the aggro is lost.
/// </summary>
[RequireComponent(typeof(Aggro))]
public class DEC_RepeatWhileAggroed : BTNode
{
	private Aggro _Aggro = null;
	
	public override void Initialize(object[] objs)
	{
		base.Initialize(objs);
		_Aggro = Owner.GetComponent<Aggro>();
		// Subscribed once here, so the handler can set this node to Fail between ticks.
		_Aggro.AggroLost += AggroLostReaction;
	}
	
	private void AggroLostReaction(GameObject obj)
	{
		SetStatus(BT_Status.Fail);
	}
	
	public override void EnterBehavior()
	{
		SetStatus(BT_Status.Running);
		foreach(BTNode child in Children)
			child.SetStatus(BT_Status.Entering);
	}
	
	public override void ExitBehavior()
	{
		SetStatus(BT_Status.Fail);
		foreach(BTNode node in Children)
		{
			if(node.CurrStatus == BT_Status.Running)
				node.ExitBehavior();
		}
	}
	
	public override BT_Status Update()
	{
		if(!_Aggro.Aggroed)
		{
			Children[0].ExitBehavior();
			return SetStatus(BT_Status.Fail);
		}
		
		BT_Status ret = Children[0].Update();
		// Both Success and Fail restart the child, so the child's outcome never ends this node. It
		// stays Running from entry until aggro is lost.
		if(ret != BT_Status.Running)
			Children[0].SetStatus(BT_Status.Entering);
		
		return CurrStatus;
	}
}
