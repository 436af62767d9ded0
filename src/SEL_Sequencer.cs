/*
 * Composite node that runs its children in order and moves on only when the current child
 * succeeds. Any failure fails the whole sequence, and success comes after the last child succeeds.
 */
using UnityEngine;
using System;

public class SEL_Sequencer : BTNode 
{
	public SEL_Sequencer()
		:base()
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
	
		if (status == BT_Status.Success)
		{

			CurrIndex++;
			SetStatus(BT_Status.Running);
			
			// CurrIndex equal to Count means every child has succeeded, e.g. after the second
			// success with two children.
			if (CurrIndex == Children.Count)
				return SetStatus(BT_Status.Success);
			
			Children[CurrIndex].SetStatus(BT_Status.Entering);
		}
		else if (status == BT_Status.Fail)
		{
			return SetStatus(BT_Status.Fail);
		}
		
		return CurrStatus;
	}
}
