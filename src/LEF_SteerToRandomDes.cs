/*
 * Behavior-tree leaf that steers its owner to a random free waypoint from the owner's WaypointUser
 * list. Entering picks the destination, sends it OnClaim and passes its position to the steering.
 * Arriving while running succeeds and sends OnLeave. Exiting early brakes and fails, and also
 * sends OnLeave if the node is still running. Initialize must run before entering so the
 * WaypointUser is cached.
 */
using UnityEngine;
using System;

[Serializable]
[RequireComponent(typeof(WaypointUser))]
public class LEF_SteerToRandomDes : LEF_SteerTo  {

	private WaypointUser _WaypointUser;
	/// <summary>
	/// -1 means nothing is picked yet; afterwards it keeps the last index, so the next pick must
	/// differ.
	/// </summary>
	private int DesIndex = -1;
	
	public override void Initialize(object [] objs)
	{
		base.Initialize(objs);
		this._WaypointUser = Owner.GetComponent<WaypointUser>();
	}
	
	protected override void OnArrival( Vector3 pos)
	{
		// Skips arrivals after the node has finished or exited, so OnLeave is not sent twice.
		if (CurrStatus != BT_Status.Running)
			return;
		
		SetStatus(BT_Status.Success);
		_WaypointUser.Waypoints[DesIndex].SendMessage("OnLeave");
	}
	
	public override void EnterBehavior()
	{
		BTree.Agent.StopCoroutine(_Steering.BrakingCoroutine());
		
		SetSteeringParameters();
		GetNewDestination();
		
		SetStatus(BT_Status.Running);
	}
	
	public override void ExitBehavior()
	{
		if (DesIndex == -1 )
			return;
		
		// Once arrived or exited, the node has released its claim already.
		if (CurrStatus == BT_Status.Running)
			_WaypointUser.Waypoints[DesIndex].SendMessage("OnLeave");
		_Steering.Brake();
		SetStatus(BT_Status.Fail);
	}

	public override BT_Status Update()
	{
		
		return CurrStatus;
	}

	
	// Private methods -----------------------------------
	
	private void GetNewDestination()
	{
		int nBailOut = 0;
		
		if ( _WaypointUser.Waypoints == null )
		{
			Debug.Log("WaypointUser.Waypoints null on: " + Owner.name );
			Blackboard.PrintWaypointLists();
		}
		// Starts at a random index and walks forward with wraparound, skipping the previous
		// destination and any InUse waypoint. With 4 waypoints, a taken start of 3 moves on to 0.
		int des = UnityEngine.Random.Range(0, _WaypointUser.Waypoints.Count);
		while (des == DesIndex 
			|| _WaypointUser.Waypoints[des].GetComponent<WaypointLogic>().InUse )
		{
			des = ( des + 1 ) % _WaypointUser.Waypoints.Count;
			nBailOut++;
			// Throws after 100 steps, e.g. when every waypoint is in use, or when there is one
			// waypoint and it was the previous destination.
			if ( nBailOut == 100 )
				throw new System.Exception("AI could not find legitimate destination");
		}
		
		DesIndex = des;
		_WaypointUser.Waypoints[DesIndex].SendMessage("OnClaim");
		
		// Set destination

		_Steering.SetDestination(_WaypointUser.Waypoints[DesIndex].transform.position);
	}
}
