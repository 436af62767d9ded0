using UnityEngine;

/// <summary>
/// Shields Target with the prefab named ShieldPrefabName while it is within ShieldRange, drawing
/// the Beam to it. A new shield comes RechargeTimer seconds after the last one was made, once
/// that one is gone.
/// </summary>
public class Heal : MonoBehaviour
{
	[System.NonSerialized] public GameObject Target;
	public float ShieldRange = 10f;
	public string ShieldPrefabName = "Shield";
	public float RechargeTimer = 4f;

	private GameObject Shield;
	private LineRenderer Beam;
	private float RechargeTime;

	void Start()
	{
		Beam = GetComponent<LineRenderer>();
	}

	void Update()
	{
		RechargeTime -= Time.deltaTime;
	}

	/// <summary>
	/// Called every tick the cleric heals.
	/// </summary>
	public void ShieldTarget()
	{
		Beam.enabled = Target != null && Vector3.Distance(transform.position, Target.transform.position) <= ShieldRange;
		if (!Beam.enabled)
			return;
		Beam.SetPosition(0, transform.position);
		Beam.SetPosition(1, Target.transform.position);
		if (Shield != null || RechargeTime > 0f)
			return;
		Shield = (GameObject)Instantiate(Resources.Load(ShieldPrefabName), Target.transform.position, Target.transform.rotation);
		Shield.transform.parent = Target.transform;
		RechargeTime = RechargeTimer;
	}
}
