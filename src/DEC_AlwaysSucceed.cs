/*
 * Wraps one child: entering restarts it, and each Update ticks it once but reports Success
 * whatever the child returns.
 */
using UnityEngine;

public class DEC_AlwaysSucceed : BTNode
{
	public override void EnterBehavior()
	{
		Children[0].SetStatus(BT_Status.Entering);
		SetStatus(BT_Status.Running);
	}
	public override void ExitBehavior()
	{
		Children[0].ExitBehavior();
	}
	
	public override BT_Status Update()
	{
		Children[0].Update();
		
		return SetStatus(BT_Status.Success);
	}
}
