using UnityEngine;

public class BehaviorTree
{
	public BTAgent Agent;
	public GameObject Target;

	public void Initialize(GameObject owner) { }
	public void Update() { }
	public BTNode FindNodeByID(int id) { return null; }
}
