/*
 * Waits for a randomised time and then succeeds.
 */
using UnityEngine;

[System.Serializable]
public class LEF_Idle : BTNode
{
    public float IdleTime = 3.0f;
    public float IdleTimeRandom = 1.0f;

    private float IdleTimer;

    public LEF_Idle()
	{

	}
	
	public override void Initialize(params object[] objs)
    {
        base.Initialize(objs);
    }

    public override void EnterBehavior()
    {
        SetStatus(BT_Status.Running);
        // Random.Range with floats includes both ends. For example, IdleTime 3 and IdleTimeRandom
        // 1 give a wait of 2 to 4 seconds.
        IdleTimer = UnityEngine.Random.Range(-IdleTimeRandom, IdleTimeRandom) + IdleTime;
    }

    public override BT_Status Update()
    {
        IdleTimer -= Time.deltaTime;
        if (IdleTimer <= 0.0f)
        {
            return SetStatus(BT_Status.Success);
        }
        return CurrStatus;
    }
}
