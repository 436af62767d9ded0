/*
 * Composite node that runs all of its children together. Each update ticks every child that has
 * not yet succeeded and fails as soon as any child fails. It succeeds once no ticked child reports
 * Running.
 */
using UnityEngine;

public class SEL_Parallel : BTNode 
{
	public SEL_Parallel()
		: base()
	{}

	public override void EnterBehavior()
	{
		SetStatus(BT_Status.Running);
		foreach (BTNode Child in Children)
			Child.SetStatus(BT_Status.Entering);
	}
	
	public override void ExitBehavior()
	{
		foreach (BTNode Child in Children)
		{
			if (Child.CurrStatus == BT_Status.Running)
				Child.ExitBehavior();
		}
		
		SetStatus(BT_Status.Fail);
	}
	
	public override BT_Status Update()
	{

		bool success = true;
		foreach (BTNode Child in Children)
		{
			// A child already in Fail stops the node before any later child is ticked.
			if (Child.CurrStatus == BT_Status.Fail)
				return SetStatus(BT_Status.Fail);
			
			if (Child.CurrStatus != BT_Status.Success)
			{
				BT_Status status = Child.Update();
				
				if (status == BT_Status.Running )
				{
					success = false;
				}
				else if (status ==  BT_Status.Fail)
					return SetStatus(BT_Status.Fail);
			}
		}

		if (success)
			return SetStatus(BT_Status.Success);
		
		// At least one child is still running, so the node keeps its Running status.
		return CurrStatus;
	}	
}
