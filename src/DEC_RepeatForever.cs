using UnityEngine;

/// <summary>
/// Once Entered the decorator will keep restarting its child 
/// and never finishes on its own.
/// </summary>
public class DEC_RepeatForever : BTNode
{
	public override void EnterBehavior()
	{
		Children[0].SetStatus(BT_Status.Entering);
		SetStatus(BT_Status.Running);
	}
	
	public override void ExitBehavior()
	{
		SetStatus(BT_Status.Fail);
		Children[0].ExitBehavior();
	}
	
	public override BT_Status Update()
	{
		BT_Status ret = Children[0].Update();
		// Both outcomes restart the child, so this node reports Running until it is exited from
		// outside.
		if(ret == BT_Status.Fail || ret == BT_Status.Success)
			Children[0].SetStatus(BT_Status.Entering);
		return(SetStatus(BT_Status.Running));
	}
}
