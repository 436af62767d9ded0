using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(WaypointUser))]
public class LEF_SteerToFiringPoint : LEF_SteerTo
{	
    private WaypointUser _WaypointUser;

    /// <summary>
    /// -1 means no waypoint has been claimed yet.
    /// </summary>
    private int DesIndex = -1;

    public LEF_SteerToFiringPoint ()
	{

	}

    public override void Initialize(params object[] objs)
    {
        base.Initialize(objs);
        _WaypointUser = Owner.GetComponent<WaypointUser>();
    }

    protected override void OnArrival(Vector3 pos)
    {
        // Arrival events that come in after the node stopped running are ignored, so the claim is
        // not released a second time here.
        if (CurrStatus != BT_Status.Running)
            return;

        SetStatus(BT_Status.Success);
        _WaypointUser.Waypoints[DesIndex].SendMessage("OnLeave");
    }

    /// <summary>
    /// Sets the steering parameters.
    /// 
    /// Finds a new destination and tells the steering to find a path to it.
    /// </summary>
    public override void EnterBehavior()
    {
        BTree.Agent.StopCoroutine(_Steering.BrakingCoroutine());
        SetSteeringParameters();
        GetNewDestination();
        SetStatus(BT_Status.Running);
    }

    /// <summary>
    /// ExitBehavior
    /// 
    /// Releases the destination.
    /// </summary>
    public override void ExitBehavior()
    {
        // With nothing claimed, there is nothing to release, and braking and the Fail status are
        // skipped too.
        if (DesIndex == -1)
            return;
        // Once arrived or exited, the node has released its claim already.
        if (CurrStatus == BT_Status.Running)
            _WaypointUser.Waypoints[DesIndex].SendMessage("OnLeave");
        _Steering.Brake();
        SetStatus(BT_Status.Fail);
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    public override BT_Status Update()
    {
        return CurrStatus;
    }

    /// <summary>
    /// Gets a new destination different from the old. Claims it.
    /// </summary>
    private void GetNewDestination()
    {
        int numTries = 0;

        if (_WaypointUser.Waypoints == null)
        {
            Debug.Log("WaypointUser.Waypoints null on: " + Owner.name);
            Blackboard.PrintWaypointLists();
        }
        // Starts at a random index and walks forward cyclically, skipping the current destination
        // and any waypoint in use.
        int randIndex = UnityEngine.Random.Range(0, _WaypointUser.Waypoints.Count);
        while (randIndex == DesIndex || _WaypointUser.Waypoints[randIndex].GetComponent<WaypointLogic>().InUse)
        {
            // select a different waypoint
            randIndex = (randIndex + 1) % _WaypointUser.Waypoints.Count;
            numTries++;

            // Gives up after 100 steps. With 5 waypoints that is 20 full circuits. There must be
            // at least one free waypoint other than the current one.
            if (numTries == 100)
                throw new System.Exception("AI could not find legitimate destination");

        }
        DesIndex = randIndex;
        // The claim is made before steering starts. It is released with OnLeave on arrival or on
        // exit.
        _WaypointUser.Waypoints[DesIndex].SendMessage("OnClaim");
        _Steering.SetDestination(_WaypointUser.Waypoints[DesIndex].transform.position);
    }
}
