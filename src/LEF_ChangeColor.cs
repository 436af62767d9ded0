using UnityEngine;

public class LEF_ChangeColor : BTNode 
{
	//This is the color it will change to.
	public Color ToChangeTo = Color.magenta;
	
	public override void Initialize(object[] objs)
	{
		base.Initialize(objs);
	}
	
	public override BT_Status Update()
	{
		//change color of parent.
		Owner.GetComponent<Renderer>().material.color = ToChangeTo;
		
		return SetStatus(BT_Status.Success);
	}
}
