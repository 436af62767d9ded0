/*
 * Leaf that calls Steering.Brake once when entered and then reports Success on every Update.
 */
using UnityEngine;
using System;

[Serializable]
public class LEF_Brake : BTNode
{
	private Steering _Steering = null;
	
	public override void Initialize(object[] objs)
	{
		base.Initialize(objs);
		_Steering = Owner.GetComponent<Steering>();
	}
	
	public override void EnterBehavior()
	{
		// Success is set at entry, so the node is finished before its first Update.
		SetStatus(BT_Status.Success);
		_Steering.Brake();
	}
	
	public override void ExitBehavior()
	{
		SetStatus(BT_Status.Fail);
	}
	
	public override BT_Status Update()
	{
		return SetStatus(BT_Status.Success);
	}
}
