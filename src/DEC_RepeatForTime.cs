using UnityEngine;

/// <summary>
/// Once Entered the decorator will repeat its child until the 
/// repeat time runs out or the child fails.
/// </summary>
[System.Serializable]
public class DEC_RepeatForTime : BTNode
{
	
	[System.NonSerialized]
	public float Timer;
	[SerializeField]
	public float RepeatTime = 3f;
	
	public override void EnterBehavior()
	{
		// The timer restarts on each entry, so re-entering grants a fresh RepeatTime.
		Timer = RepeatTime;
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
		//decrement timer
		Timer -= Time.deltaTime;
		// Expiry exits the child whatever its state and counts as Success.
		if (Timer <= 0)
		{
			Children[0].ExitBehavior();
			return SetStatus(BT_Status.Success);
		}
		
		BT_Status ret = Children[0].Update();
		// Child Success restarts it, and Fail ends the whole repeat. Running leaves CurrStatus
		// unchanged.
		if(ret == BT_Status.Success)
			Children[0].SetStatus(BT_Status.Entering);
		else if(ret == BT_Status.Fail)
			SetStatus(BT_Status.Fail);
		
		return CurrStatus;
	}
}
