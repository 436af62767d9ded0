using UnityEngine;
using System.Collections.Generic;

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

	public virtual void Initialize(params object[] objs) { }
	public virtual void EnterBehavior() { }
	public virtual void ExitBehavior() { }
	public abstract BT_Status Update();
	public virtual float Utility() { return 0f; }
	public BT_Status SetStatus(BT_Status status) { CurrStatus = status; return status; }
}
