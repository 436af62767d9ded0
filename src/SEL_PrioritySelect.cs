/*
 * Composite node that picks the child with the highest Utility on entry, then relays only that
 * child's status on each update.
 */
using UnityEngine;

public class SEL_PrioritySelect : BTNode 
{
	public SEL_PrioritySelect()
		: base()
	{}
	
	// Methods -------------------
	
	public override void EnterBehavior()
	{
		SelectHighestPriorityChild();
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
		SetStatus(Children[CurrIndex].Update());
		
		return CurrStatus;
	}
	
	private void SelectHighestPriorityChild()
	{
		CurrIndex = 0;
		
		// Starting from zero means child 0 is kept when no child has positive utility. Ties keep
		// the earlier child, since only a strictly greater value wins.
		float maxUtil = 0.0f;
		
		for (int i = 0; i < Children.Count; i++)
		{
			float utility = Children[i].Utility();
			if (utility > maxUtil)
			{
				CurrIndex = i;
				maxUtil = utility;
			}
		}
	}
}
