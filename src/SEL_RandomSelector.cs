/*
 * Composite node that picks one child at random on entry and takes on that child's Success or Fail
 * as its own.
 */
using UnityEngine;
using System;

public class SEL_RandomSelector : BTNode 
{
	public SEL_RandomSelector()
		: base()
	{}
	
	// Methods -------------------

	public override void EnterBehavior()
	{
		// Integer Range excludes the upper bound, so the index runs from 0 to Count - 1.
		CurrIndex = UnityEngine.Random.Range(0,Children.Count);
		SetStatus(BT_Status.Running);
		
		// Every child is set to Entering, not only the chosen one.
		foreach (BTNode child in Children)
			child.SetStatus(BT_Status.Entering);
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
			return SetStatus(BT_Status.Fail);

		if (status == BT_Status.Success)
			return SetStatus(BT_Status.Success);

		
		// The chosen child is still running, so the node stays Running.
		return CurrStatus;
	}
}
