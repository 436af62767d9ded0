/*
 * Holds a selected BTNode and a System.Type together as one value, both set at construction.
 */
using System;

using UnityEngine;
using UnityEditor;

public class AddChildData
{
	public BTNode selectedNode;
	public System.Type type;
	
	public AddChildData(BTNode _selectedNode, System.Type _type)
	{
		selectedNode = _selectedNode;
		type = _type;
	}
}
