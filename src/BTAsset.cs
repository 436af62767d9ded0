using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// A behaviour tree kept as data. Nodes[0] is the root and a node's ID is its index; Fields holds
/// "Name=Value" strings for the node's public fields, Children indexes into Nodes.
/// </summary>
public class BTAsset : ScriptableObject
{
	[Serializable]
	public class NodeData
	{
		public string Type;
		public List<string> Fields = new List<string>();
		public List<int> Children = new List<int>();
	}

	public List<NodeData> Nodes = new List<NodeData>();

	/// <summary>
	/// Builds new node instances each call, so every enemy gets a tree of its own.
	/// </summary>
	public BehaviorTree Deserialize()
	{
		BTNode[] nodes = new BTNode[Nodes.Count];
		for (int i = 0; i < nodes.Length; i++)
		{
			nodes[i] = (BTNode)Activator.CreateInstance(System.Type.GetType(Nodes[i].Type));
			nodes[i].ID = i;
			// Unity's serializer leaves no string field null.
			foreach (FieldInfo info in nodes[i].GetType().GetFields())
			{
				if (info.FieldType == typeof(string) && info.GetValue(nodes[i]) == null)
					info.SetValue(nodes[i], "");
			}
			foreach (string field in Nodes[i].Fields)
			{
				int split = field.IndexOf('=');
				FieldInfo info = nodes[i].GetType().GetField(field.Substring(0, split));
				info.SetValue(nodes[i], Util.StringToValue(field.Substring(split + 1), info.FieldType));
			}
		}
		for (int i = 0; i < nodes.Length; i++)
		{
			foreach (int child in Nodes[i].Children)
			{
				nodes[child].Parent = nodes[i];
				nodes[i].Children.Add(nodes[child]);
			}
		}
		BehaviorTree tree = new BehaviorTree();
		tree.Root = nodes[0];
		return tree;
	}
}
