using UnityEngine;

/// <summary>
/// The foot's trigger: ColEnter when it first touches something, ColExit when it touches nothing
/// any more, so overlapping floors do not unground the walker.
/// </summary>
public class FootLogic : MonoBehaviour
{
	public delegate void FootEvent();
	public event FootEvent ColEnter;
	public event FootEvent ColExit;

	int Contacts;

	void OnTriggerEnter(Collider other)
	{
		if (Contacts++ == 0 && ColEnter != null)
			ColEnter();
	}

	void OnTriggerExit(Collider other)
	{
		if (--Contacts == 0 && ColExit != null)
			ColExit();
	}
}
