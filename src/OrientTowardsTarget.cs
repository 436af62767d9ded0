using UnityEngine;

/// <summary>
/// Turns the owner about the vertical axis toward its Aggro target whenever Steering does not
/// orient it (no Steering, or LookMode Unoriented).
/// </summary>
public class OrientTowardsTarget : MonoBehaviour
{
	public float TurnSpeed = 360f;

	private Aggro _Aggro;
	private Steering _Steering;

	void Start()
	{
		_Aggro = GetComponent<Aggro>();
		_Steering = GetComponent<Steering>();
	}

	void Update()
	{
		if (_Aggro.Target == null || _Steering != null && _Steering.LookMode == LookEnum.Oriented)
			return;
		Vector3 toTarget = _Aggro.Target.transform.position - transform.position;
		toTarget.y = 0;
		if (toTarget != Vector3.zero)
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toTarget), TurnSpeed * Time.deltaTime);
	}
}
