/*
 * Binds a handler by reflection to a named event on one of the owner's components. When that event
 * fires, the node scores every sibling by Utility. If no sibling reaches ImpulseUtility, the
 * parent is restarted and pointed at the node whose ID is TargetNodeID.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LEF_ImpulseReceiver : BTNode
{
    public int TargetNodeID;
    public string ComponentName;
    public string ImpulseToRespondTo;
    public float ImpulseUtility = 0.9f;

    private BTNode Target;

    public LEF_ImpulseReceiver()
	{

	}
	
	public override void Initialize(params object[] objs)
    {
        base.Initialize(objs);

        Type scriptType = Type.GetType(ComponentName);
        Type delegType = scriptType.GetEvent(ImpulseToRespondTo).EventHandlerType;
        // CreateDelegate binds the private OnImpulse by name, so the event's delegate type must
        // match its single GameObject parameter or binding throws.
        Delegate del = Delegate.CreateDelegate(delegType, this, "OnImpulse");
        scriptType.GetEvent(ImpulseToRespondTo).AddEventHandler(Owner.GetComponent(scriptType), del);

        Target = BTree.FindNodeByID(TargetNodeID);
        if (Target == null)
            Debug.LogError("Error: Impulse Receiver did not have a valid target node");
    }

    private void OnImpulse(GameObject obj)
    {
        ReevaluateSiblings();
    }

    public override void EnterBehavior()
    {
        SetStatus(BT_Status.Success);
    }

    public override BT_Status Update()
    {
        return SetStatus(BT_Status.Success);
    }

    public override float Utility()
    {
        // Returning 0 keeps this node from ever winning the sibling comparison, because the
        // comparison uses a strict greater-than against a start of 0.
        return 0.0f;
    }

    private void ReevaluateSiblings()
    {
        CurrIndex = 0;
        float bestOption = 0;
        for (int i = 0; i < Parent.Children.Count; i++)
        {
            float currUtil = Parent.Children[i].Utility();
            Debug.Log("Evaluating utility " + currUtil + " from " + Parent.Children[i]);
            if (currUtil > bestOption)
            {
                CurrIndex = i;
                bestOption = currUtil;
            }
        }

        // For example, a best sibling score of 0.6 is below 0.9, so the parent restarts at Target.
        // A score of 0.95 leaves the parent as it is.
        if (bestOption < ImpulseUtility)
        {
            Parent.ExitBehavior();
            Parent.EnterBehavior();
            // IndexOf gives -1 if Target is not a direct child of Parent.
            Parent.CurrIndex = Parent.Children.IndexOf(Target);
        }
    }
}
