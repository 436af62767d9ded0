using UnityEngine;

/// <summary>
/// Once Entered the decorator will repeat its child until 
/// the child fails.
/// </summary>
public class DEC_RepeatUntilFail : BTNode
{
	public override void EnterBehavior()
	{
		Children[0].SetStatus(BT_Status.Entering);
		SetStatus(BT_Status.Running);
	}
	public override void ExitBehavior()
	{
		foreach(BTNode node in Children)
		{
			if(node.CurrStatus == BT_Status.Running)
				node.ExitBehavior();
		}
	}
	
	public override BT_Status Update()
	{
		BT_Status ret = Children[0].Update();
		// Success restarts the child. Fail is stored and returned, and the child is not entered
		// again.
		if(ret == BT_Status.Success)
			Children[0].SetStatus(BT_Status.Entering);
		else if(ret == BT_Status.Fail)
			SetStatus(BT_Status.Fail);
		return CurrStatus;
	}
}
