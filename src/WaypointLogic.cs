/*
 * Waypoint state driven by the OnClaim and OnLeave messages. A point of interest turns red and is
 * marked in use when claimed, then is freed and turns blue on leave. Awake hides the renderer
 * unless DebugOn is set and registers the object with Blackboard.
 */
using UnityEngine;
using System;

public class WaypointLogic : MonoBehaviour 
{
	[NonSerialized]
	public bool	InUse = false;
	[NonSerialized]
	public float	Timer;
	
	public static bool	DebugOn = false;
	public bool	DestroyWhenDone = false;
	public bool	IsPOI = true;
	public float	TimeToUse = 5.0f;

	void Awake()
	{
		if (DebugOn == false)
			GetComponent<Renderer>().enabled = false;
		
		Blackboard.AddSelfToWaypoints(gameObject);
	}

	void	OnClaim()
	{
		if (IsPOI == true)
		{
			Timer = TimeToUse;
			InUse = true;
			GetComponent<Renderer>().material.color = Color.red;
		}

	}

	void	OnLeave()
	{
		if (IsPOI == true)
		{
			InUse = false;
			GetComponent<Renderer>().material.color = Color.blue;
			
			// Destroys the waypoint only when the claim timer has reached zero or below.
			if (DestroyWhenDone == true
				&& Timer <= 0.0f)
			{
				Destroy(gameObject);
			}
		}
	}
}
