using UnityEngine;
using System;

/// <summary>
/// Copies one value into a field, or calls a method, either on a component of the owner or
/// statically on a type. The value comes from a manual string, a component on the owner, or a
/// static member. Both GameObject variants always use the Owner itself.
/// </summary>
[System.Serializable]
public class LEF_SetNodeField : BTNode
{
    // this is the target that will provide the value
    [SerializeField]
    public String GetTargetName;
    // this is the field of the target that will provide the value
    [SerializeField]
    public String GetFieldName;
    // this is the type of the target provider (set to manual to not use a target provider)
    [SerializeField]
    public GetTargetTypes GetTargType;
    // this is the type of the provider (field, property, or function)
    [SerializeField]
    public SubTargetTypes GetSubType;

    // parameters for the getter function
    [SerializeField]
    public String GetFieldParam1;
    [SerializeField]
    public String GetFieldType1;
    [SerializeField]
    public String GetFieldParam2;
    [SerializeField]
    public String GetFieldType2;

    // this is the target that will receive the value
    [SerializeField]
    public String SetTargetName;
    // this is the field of the target that will receive the value
    [SerializeField]
    public String SetFieldName;
    // this is the type of the setter function (field, property, function)
    [SerializeField]
    public SetTargetTypes SetTargType;
    // this is the sub-type of the function (field, property, function)
    [SerializeField]
    public SubTargetTypes SetSubType;

    // this is the hard-coded value that can (potentially) be used
    [SerializeField]
    public String FieldValue;
    // use this for function param strings
    [SerializeField]
    public String SetFieldParam1;
    [SerializeField]
    public String SetFieldType1;
    [SerializeField]
    public String SetFieldParam2;
    [SerializeField]
    public String SetFieldType2;

	public LEF_SetNodeField()
	{

	}

    public override void Initialize(params object[] objs)
    {
        //	call base
        base.Initialize(objs);
    }

    public override void EnterBehavior()
    {
        SetField();
        // The write happens once on entry. The node then stays Running and never returns Success.
        SetStatus(BT_Status.Running);
    }

    public override void ExitBehavior()
    {
        SetStatus(BT_Status.Fail);
    }

    public override BT_Status Update()
    {
        return CurrStatus;
    }

    private void GetGetParams(ref System.Object[] parameters)
    {
        // Both getter parameters are converted on every call, whatever the getter actually takes.
        parameters[0] = Util.StringToValue(GetFieldParam1, System.Type.GetType(GetFieldType1));
        parameters[1] = Util.StringToValue(GetFieldParam2, System.Type.GetType(GetFieldType2));
    }

    private void GetSetParams(ref System.Object[] parameters)
    {
        parameters[0] = Util.StringToValue(SetFieldParam1, System.Type.GetType(SetFieldType1));
        parameters[1] = Util.StringToValue(SetFieldParam2, System.Type.GetType(SetFieldType2));
    }

    /// <summary>
    /// Only the Field and Function sub-types are handled here. Any other combination logs an error
    /// and returns null. For Function, the method's return type is taken as the value type.
    /// </summary>
    private System.Type DetermineValueType()
    {
        if (SetTargType == SetTargetTypes.GameObject)
        {
            GameObject target = Owner;
            Component com = target.GetComponent(System.Type.GetType(SetTargetName));

            if (SetSubType == SubTargetTypes.Field)
            {
                return com.GetType().GetField(SetFieldName).FieldType;
            }
            else if (SetSubType == SubTargetTypes.Function)
            {
                return com.GetType().GetMethod(SetFieldName).ReturnType;
            }
        }

        if (SetTargType == SetTargetTypes.Script)
        {
            Type t = Type.GetType(SetTargetName);

            if (SetSubType == SubTargetTypes.Field)
            {
                return t.GetField(SetFieldName).FieldType;
            }
            else if (SetSubType == SubTargetTypes.Function)
            {
                return t.GetMethod(SetFieldName).ReturnType;
            }
        }

        Debug.LogError("ERROR: Invalid parameters in SetNodeField on: " + Owner); 
        return null;
    }

    /// <summary>
    /// Only the Manual branch converts the value to valType. Values from fields and methods are
    /// returned as they are.
    /// </summary>
    private object DetermineValue(System.Type valType)
    {
        object Value = null;
        object[] getParams = new object[2];
        GetGetParams(ref getParams);

        // explicit definition of value
        if (GetTargType == GetTargetTypes.Manual)
        {
            Value = Util.StringToValue(FieldValue, valType);
        }

        // value setting from a provider
        if (GetTargType == GetTargetTypes.GameObject)
        {
            GameObject target = Owner;
            Component com = target.GetComponent(Type.GetType(GetTargetName));

            if (GetSubType == SubTargetTypes.Field)
            {
                Value = com.GetType().GetField(GetFieldName).GetValue(com);
            }
            else if (GetSubType == SubTargetTypes.Function)
            {
                // The getter is invoked with exactly two arguments, so it must take two
                // parameters. GetMethod also throws when the name is overloaded.
                Value = com.GetType().GetMethod(GetFieldName).Invoke(com, getParams);
            }
        }

        if (GetTargType == GetTargetTypes.Script)
        {
            Type t = Type.GetType(GetTargetName);

            if (GetSubType == SubTargetTypes.Field)
            {
                // A null instance means only static fields and methods can be read here.
                Value = t.GetField(GetFieldName).GetValue(null);
            }
            else if (GetSubType == SubTargetTypes.Function)
            {
                Value = t.GetMethod(GetFieldName).Invoke(null, getParams);
            }
        }

        return Value;
    }

    private void SetField()
    {
        System.Type valType = DetermineValueType();
        // The type must be known first, because a manual string is parsed into that type.
        object Value = DetermineValue(valType);
        object[] setParams = new object[2];
        GetSetParams(ref setParams);

        if (SetTargType == SetTargetTypes.GameObject)
        {
            GameObject target = Owner;
            Component com = target.GetComponent(Type.GetType(SetTargetName));

            if (SetSubType == SubTargetTypes.Field)
            {
                com.GetType().GetField(SetFieldName).SetValue(com, Value);
            }
            if (SetSubType == SubTargetTypes.Function)
            {
                // A function target receives the two SetFieldParam values. The determined Value is
                // used only by field targets.
                com.GetType().GetMethod(SetFieldName).Invoke(com, setParams);
            }
        }

        if (SetTargType == SetTargetTypes.Script)
        {
            Type t = Type.GetType(SetTargetName);

            if (SetSubType == SubTargetTypes.Field)
            {
                // A null instance means only a static field can be written.
                t.GetField(SetFieldName).SetValue(null, Value);
            }
            if (SetSubType == SubTargetTypes.Function)
            {
                t.GetMethod(SetFieldName).Invoke(null, setParams);
            }
        }
    }
}
