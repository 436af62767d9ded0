/*
 * Keeps this object's waypoint list, fetched from Blackboard by the object's name each time the
 * object is enabled; Start throws if no list was set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WaypointUser : MonoBehaviour {
	
	[NonSerialized]
	public List<GameObject>	Waypoints = null;

	void OnEnable()
	{
		GetWaypointList();
	}
	
	void Start()
	{
		// OnEnable runs before Start, so null here means the lookup left the list unset.
		if (Waypoints == null)
		{
			throw new System.Exception("WaypointList not set for " + name);
		}
	}

	public void GetWaypointList()
	{
		Blackboard.GetWaypointList(gameObject.name, out Waypoints);
	}
	
	public void PrintWaypoints()
	{
		Debug.Log(name + " waypoints:");
		foreach( GameObject wp in Waypoints)
			Debug.Log("  " + wp.name);
	}

}
