using UnityEngine;

/// <summary>
/// One enemy's tree of nodes, built by BTAsset.Deserialize.
/// </summary>
public class BehaviorTree
{
	public BTAgent Agent;
	public GameObject Target;
	public BTNode Root;

	public void Initialize(GameObject owner)
	{
		Initialize(Root, owner);
	}

	void Initialize(BTNode node, GameObject owner)
	{
		node.Initialize(owner, this);
		foreach (BTNode child in node.Children)
			Initialize(child, owner);
	}

	/// <summary>
	/// Enters the root whenever it is not running, then ticks it.
	/// </summary>
	public void Update()
	{
		if (Root.CurrStatus != BT_Status.Running)
			Root.SetStatus(BT_Status.Entering);
		Root.Update();
	}

	public BTNode FindNodeByID(int id)
	{
		return Find(Root, id);
	}

	BTNode Find(BTNode node, int id)
	{
		if (node.ID == id)
			return node;
		foreach (BTNode child in node.Children)
		{
			BTNode found = Find(child, id);
			if (found != null)
				return found;
		}
		return null;
	}
}
