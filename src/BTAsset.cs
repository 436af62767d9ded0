using UnityEngine;

public class BTAsset : ScriptableObject
{
	public BehaviorTree Deserialize() { return new BehaviorTree(); }
}
