/*
 * Steers the owner to a random navmesh point near it, pushed away from the last entry in
 * Fear.ScaryThings. The node is Running until Steering reports arrival, and exiting brakes and
 * fails it.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Fear))]
public class LEF_PanicWildly :LEF_SteerTo
{
    private Fear _Fear;

    public float Radius = 6.0f;
    public float FleeBias = 3.0f;	

    public LEF_PanicWildly()
	{

	}
	
	public override void Initialize(params object[] objs)
    {
        base.Initialize(objs);

        _Fear = Owner.GetComponent<Fear>();
        // This subscription lasts for the node's lifetime, so any arrival that Steering reports
        // sets Success.
        _Steering.ArrivalEvent += ArrivalResponse;
    }
    private void ArrivalResponse(Vector3 pos)
    {
        SetStatus(BT_Status.Success);
    }

    public override void EnterBehavior()
    {
        SetSteeringParameters();
        SetStatus(BT_Status.Running);

        Vector3 desPos = GetRandomPoint();
        _Steering.SetDestination(desPos);
    }

    public override void ExitBehavior()
    {
        _Steering.Brake();
        SetStatus(BT_Status.Fail);
    }

    public override BT_Status Update()
    {
        return CurrStatus;
    }

    private Vector3 GetRandomPoint()
    {
        Vector3 randomDes = new Vector3();
        // The loop takes up to 20 samples before it falls back to the owner's own position.
        for (int i = 0; i < 20; i++)
        {
            randomDes = Owner.transform.position + new Vector3(Random.Range(-Radius, Radius), 0, Random.Range(-Radius, Radius));
            if (_Fear.ScaryThings.Count > 0)
            {
                // For example, FleeBias 3 shifts the point 3 units directly away from the newest
                // scary thing.
                randomDes += (_Fear.ScaryThings[_Fear.ScaryThings.Count - 1].transform.position - Owner.transform.position).normalized * -FleeBias;
            }

            NavMeshHit hit;
            // The sample is accepted only if a navmesh point lies within 1 unit of it; the mask -1
            // allows all areas.
            if (NavMesh.SamplePosition(randomDes, out hit, 1.0f, -1))
                return hit.position;
        }
        return Owner.transform.position;
    }
}
