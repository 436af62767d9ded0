/*
 * Composite node that tries its children in order and moves to the next child when one fails. It
 * succeeds as soon as any child succeeds and fails once all of them have failed.
 */
using UnityEngine;
using System;

public class SEL_Selector : BTNode 
{
	public SEL_Selector()
		: base()
	{}
	
	// Methods -------------------
	
	public override void EnterBehavior()
	{
		CurrIndex = 0;
		
		SetStatus(BT_Status.Running);
		Children[CurrIndex].SetStatus(BT_Status.Entering);		
	}
	
	public override void ExitBehavior()
	{
		Children[CurrIndex].ExitBehavior();
		SetStatus(BT_Status.Fail);
	}
	
	public override BT_Status Update()
	{
		BT_Status status = Children[CurrIndex].Update();

		if (status == BT_Status.Fail)
		{
			CurrIndex++;
			SetStatus(BT_Status.Running);
			
			// With three children, the third failure makes CurrIndex 3, equal to Count, so the
			// node fails instead of entering a child that isn't there.
			if (CurrIndex == Children.Count)
				return SetStatus(BT_Status.Fail);
			
			Children[CurrIndex].SetStatus(BT_Status.Entering);
		}
		else if (status == BT_Status.Success)
		{
			return SetStatus(BT_Status.Success);
		}
		
		return CurrStatus;
	}
}
