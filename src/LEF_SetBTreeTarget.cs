using UnityEngine;
using System.Collections;

public class LEF_SetBTreeTarget : BTNode
{
    public SetMethodEnum SetMethod;

    public string SetMethodParameter = "Player";

    private IEnumerator Search;

    public LEF_SetBTreeTarget()
	{

	}
	
	public override void Initialize(params object[] objs)
    {
        base.Initialize(objs);
    }

    public override void EnterBehavior()
    {
        // The coroutine runs on the agent, and the node stays Running until that coroutine sets
        // Success. A search left from an earlier entry is stopped first.
        ExitBehavior();
        BTree.Agent.StartCoroutine(Search = TryToGetTarget());
        SetStatus(BT_Status.Running);
    }

    /// <summary>
    /// Stops the search, so it no longer sets the target or the status.
    /// </summary>
    public override void ExitBehavior()
    {
        if (Search != null)
            BTree.Agent.StopCoroutine(Search);
    }

    public override BT_Status Update()
    {
        return CurrStatus;
    }

    private IEnumerator TryToGetTarget()
    {
        // Retries every frame for about 0.1 seconds, and always at least once. It ends with
        // Success even when no target was found, so later nodes must cope with a null Target.
        float timer = 0.1f;
        do
        {
            BTree.Target = GetTarget();
            timer -= Time.deltaTime;
            yield return null;
        } while (timer >= 0 && BTree.Target == null);

        SetStatus(BT_Status.Success);

    }

    /// <summary>
    /// Getting the target via this method, depending on the set method.
    /// </summary>
    /// <returns>A new target.</returns>
    private GameObject GetTarget()
    {
        GameObject target = null;
        // Only Tag is handled. Any other method returns null.
        switch (SetMethod)
        {
            case SetMethodEnum.Tag:
                target = Util.FindClosestWithTag(SetMethodParameter, Owner.transform.position, Owner);
                break;
        }
        return target;
    }
}
