/*
 * Decorator that repeats its first child only while the owner's Fear component is panicking. Entry
 * fails at once if the owner is not panicking. Otherwise the child restarts after each finished
 * run until Fear raises CalmedEvent, which marks this node failed and exits the child.
 */
using UnityEngine;

/// <summary>
/// Once Entered the decorator will run until the owner calms down.
/// </summary>
[RequireComponent(typeof(Sensing))]
[RequireComponent(typeof(Fear))]
public class DEC_RepeatWhilePanicked : BTNode
{
	private Sensing _Sensing = null;
	private Fear _Fear = null;
	
	public override void Initialize(object[] objs)
	{
		base.Initialize(objs);
		_Sensing = Owner.GetComponent<Sensing>();
		_Fear = Owner.GetComponent<Fear>();
		// The handler can fire between ticks, so Update checks for Fail before touching the child.
		_Fear.CalmedEvent += CalmedDownResponse;
	}
	
	public void CalmedDownResponse()
	{
		SetStatus(BT_Status.Fail);
		Children[0].ExitBehavior();
	}
	
	public override void EnterBehavior()
	{
		if(!_Fear.Panicking)
		{
			SetStatus(BT_Status.Fail);
			return;
		}
		
		SetStatus(BT_Status.Running);
		Children[0].SetStatus(BT_Status.Entering);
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
		// Failed at entry or calmed: the child is left alone.
		if(CurrStatus == BT_Status.Fail)
			return CurrStatus;
		BT_Status ret = Children[0].Update();
		// Child Success or Fail both restart it. This node's status changes only through the calm
		// event or ExitBehavior.
		if(ret != BT_Status.Running)
			Children[0].SetStatus(BT_Status.Entering);
		
		return CurrStatus;
	}
}
