using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every behaviour tree node. Composites enter a child by setting its status to Entering,
/// so SetStatus runs EnterBehavior then and there.
/// </summary>
[System.Serializable]
public abstract class BTNode
{
	public GameObject Owner;
	public BehaviorTree BTree;
	public BTNode Parent;
	public List<BTNode> Children = new List<BTNode>();
	public int CurrIndex;
	public BT_Status CurrStatus;
	public int ID;

	/// <summary>
	/// objs[0] is the owning GameObject, objs[1] the tree.
	/// </summary>
	public virtual void Initialize(params object[] objs)
	{
		Owner = (GameObject)objs[0];
		BTree = (BehaviorTree)objs[1];
	}

	public virtual void EnterBehavior() { }
	public virtual void ExitBehavior() { }
	public abstract BT_Status Update();
	public virtual float Utility() { return 0f; }

	public BT_Status SetStatus(BT_Status status)
	{
		CurrStatus = status;
		if (status == BT_Status.Entering)
			EnterBehavior();
		return status;
	}
}
