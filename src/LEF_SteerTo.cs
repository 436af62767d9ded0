using UnityEngine;

public abstract class LEF_SteerTo : BTNode
{
	protected Steering _Steering;
	protected virtual void OnArrival(Vector3 pos) { }
	protected void SetSteeringParameters() { }
}
