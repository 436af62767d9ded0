using UnityEngine;

/// <summary>
/// Runs its child and reports a utility based on how far the 
/// target is from the optimum distance.
/// </summary>
public class DEC_DistancePriority : BTNode
{
	public float MinUtility = 0f;
	public float OptimumDistance = 5f;
	public float MaxDistFromDist = 5f;
	public float MaxUtility = 1f;
	
	public override float Utility()
	{
		if(BTree.Target == null) return 0;
		
		float dist = Vector3.Distance(Owner.transform.position, BTree.Target.transform.position);
		// Clamps the distance to OptimumDistance plus or minus MaxDistFromDist, which is 0 to 10
		// with the defaults.
		dist = Mathf.Min(dist, OptimumDistance + MaxDistFromDist);
		dist = Mathf.Max(dist, OptimumDistance - MaxDistFromDist);
		
		float util = Mathf.Abs(dist - OptimumDistance);
		// Linear scale: with the defaults, distance 8 gives |8-5| * 0.2 = 0.6, and distance 12
		// clamps to 10 and gives 1. MaxDistFromDist must be above zero.
		util *= (MaxUtility - MinUtility) / MaxDistFromDist;
		util += MinUtility;
		
		
		return util;
	}
	
	public override void EnterBehavior()
	{
		Children[0].SetStatus(BT_Status.Entering);
		SetStatus(BT_Status.Running);
	}
	
	public override void ExitBehavior()
	{
		SetStatus(BT_Status.Fail);
		Children[0].ExitBehavior();
	}
	
	public override BT_Status Update()
	{
		return SetStatus(Children[0].Update());
	}
}
