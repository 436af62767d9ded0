public enum BT_Status
{
	Entering,
	Running,
	Success,
	Fail
}

/// <summary>
/// How LEF_SetBTreeTarget finds its target.
/// </summary>
public enum SetMethodEnum
{
	Tag
}

/// <summary>
/// Where LEF_SetNodeField reads its value: a manual string, a component on the owner, or a static type.
/// </summary>
public enum GetTargetTypes
{
	Manual,
	GameObject,
	Script
}

public enum SetTargetTypes
{
	GameObject,
	Script
}

public enum SubTargetTypes
{
	Field,
	Property,
	Function
}
