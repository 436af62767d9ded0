using UnityEngine;

/// <summary>
/// Base of the leaves that walk the owner somewhere through its Steering.
/// </summary>
public abstract class LEF_SteerTo : BTNode
{
	public float Speed = 3f;
	public float ArrivalRadius = 0.5f;
	public LookEnum LookMode = LookEnum.Oriented;

	protected Steering _Steering;

	public override void Initialize(params object[] objs)
	{
		base.Initialize(objs);
		_Steering = Owner.GetComponent<Steering>();
		_Steering.ArrivalEvent += OnArrival;
	}

	protected virtual void OnArrival(Vector3 pos) { }

	/// <summary>
	/// Copies this node's steering values onto the Steering, which also restores its look mode.
	/// </summary>
	protected void SetSteeringParameters()
	{
		_Steering.Speed = Speed;
		_Steering.ArrivalRadius = ArrivalRadius;
		_Steering.LookMode = LookMode;
	}
}
