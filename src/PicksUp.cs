/*
 * Lets a player look at objects, pick up items from the pickup zone they are standing in, and
 * trigger weapon swaps. Input comes from a gamepad (X, Y) or the keyboard (E, Q). Pickup triggers
 * report entry and exit through OnPickupEnter and OnPickupExit. Results are sent as messages to
 * other components on the same object.
 */
using UnityEngine;

public class PicksUp : MonoBehaviour {

	public Transform Camera;
	/// <summary>
	/// Set on Q down and cleared on Q up, so holding Q sends only one OnSwap.
	/// </summary>
	bool SwitchFlag = false; //For trick drop lag
	/// <summary>
	/// Does the same job for the E key and pickups.
	/// </summary>
	bool PickFlag = false;
	[SerializeField]public int ControllerNumber;
	/// <summary>
	/// Stays null until ControllerFound runs, and gamepad input is skipped until then.
	/// </summary>
	GamePadWrapper MyController = null;
	/// <summary>
	/// An empty package, with Pickup null, means no pickup is in range.
	/// </summary>
	PickupPackage CurrentPickup = new PickupPackage();
	GameObject LookingAt;
	[SerializeField]public GameObject MessageObject;

	[SerializeField]public Vector3 Offset = new Vector3 (0, 0, 0);

	// Use this for initialization
	void Start () {
		Camera = gameObject.transform.FindChild ("Shaker").FindChild ("World Camera");
	}

	void ControllerFound(GamePadWrapper sentController)
	{
		MyController = sentController;
	}
	
	/// <summary>
	/// Casts up to 2 units from just ahead of the camera, ignoring hits on a PlayerController. A
	/// new target gets OnLookedAt. When nothing is hit, the previous target gets OnGazeAverted and
	/// is cleared.
	/// </summary>
	void Look () {

		// A rotation of 0 radians and 0 magnitude change leaves the vector unchanged, so the ray
		// follows Camera.forward.
		Vector3 raypoint = Vector3.RotateTowards (Camera.forward, Camera.right, 0, 0);

		RaycastHit hit = new RaycastHit ();
		
		if (Physics.Raycast (Camera.position + Camera.forward / 20, raypoint, out hit, 2f)
			&& hit.collider.gameObject.GetComponent<PlayerController>() == null) {

			if (LookingAt == null)
			{
				hit.collider.gameObject.SendMessage("OnLookedAt",gameObject,SendMessageOptions.DontRequireReceiver);
				if (hit.collider.gameObject.GetComponent<AlwaysPointUp>() == null)
				{
					if (LookingAt != null)
					{
						LookingAt.SendMessage("OnGazeAverted",gameObject,SendMessageOptions.DontRequireReceiver);
					}
					LookingAt = null;
				}
				LookingAt = hit.collider.gameObject;
			}

		} 
		else 
		{
			if (LookingAt != null)
			{
				LookingAt.SendMessage("OnGazeAverted",gameObject,SendMessageOptions.DontRequireReceiver);
				LookingAt = null;
			}
		}
		Debug.DrawLine (transform.position, transform.position + raypoint * 120, Color.red);
	}

	void Update()
	{
		Look ();
		if (MyController != null) {

			// The gamepad picks up without showing the item-name HUD text that the E key shows.
			if (MyController.Buttons.X == ButtonStateWrapper.Pressed)
			{
				if (CurrentPickup.Pickup != null)
				{
					PickUp(CurrentPickup);
				}
			}

			if (MyController.Buttons.Y == ButtonStateWrapper.Pressed)
			{
				gameObject.SendMessage("OnSwap",SendMessageOptions.DontRequireReceiver);
			}
		}

		if (Input.GetKeyDown (KeyCode.E)) {
			if (!PickFlag) {
				PickFlag = true;
				if (CurrentPickup.Pickup != null) {
					SendMessage ("OnAddTextElement", new HUDTextElement (TextType.MedText, CurrentPickup.Pickup.name, Color.yellow, 1),
								 SendMessageOptions.DontRequireReceiver);
					PickUp (CurrentPickup);
				}
			}
		}

		if (Input.GetKeyUp (KeyCode.E)) {
			PickFlag = false;
		}

		if (Input.GetKeyDown (KeyCode.Q)) {
			if (SwitchFlag == false) {
				SwitchFlag = true;
				gameObject.SendMessage("OnSwap",SendMessageOptions.DontRequireReceiver);
			}
		}

		if (Input.GetKeyUp(KeyCode.Q)) {
			SwitchFlag = false;
		}
	}



	/// <summary>
	/// Dispatches on the WeaponPickup type of the pickup object, so every pickup object needs that
	/// component. A weapon pickup is refused while the primary gun is meleeing. Only weapon pickups
	/// clear CurrentPickup. Health and ammo pickups leave it set.
	/// </summary>
	public void PickUp(PickupPackage pickup)
	{
		if (pickup.Pickup.GetComponent<WeaponPickup>().PickupType == PickupType.Weapon)
		{
			if (GetComponent<Inventory>().Primary != null)
			{
				if (GetComponent<Inventory>().Primary.GetComponent<Gun>().IsMeleeing())
				{
					return;
				}
			}
			gameObject.SendMessage("OnPickingUp", pickup.Pickup, SendMessageOptions.DontRequireReceiver);
			CurrentPickup = new PickupPackage();
		} else if (pickup.Pickup.GetComponent<WeaponPickup>().PickupType == PickupType.PICKUP_Health)
		{
			gameObject.SendMessage("OnHealthPickUp", pickup.Pickup, SendMessageOptions.DontRequireReceiver);
			SendMessage("OnAddTextElement", new HUDTextElement (TextType.MedText, "HEALTH PICKUP", Color.yellow, 1),
			            SendMessageOptions.DontRequireReceiver);
		} else if (pickup.Pickup.GetComponent<WeaponPickup>().PickupType == PickupType.PICKUP_Ammo)
		{
			gameObject.SendMessage("OnAmmoPickup", pickup.Pickup, SendMessageOptions.DontRequireReceiver);
			SendMessage("OnAddTextElement", new HUDTextElement (TextType.MedText, "AMMO PICKUP", Color.yellow, 1),
			            SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// An empty MessageText skips the message.
	/// </summary>
	void OnPickupEnter(PickupPackage pickup)
	{
		CurrentPickup = pickup;
		if (pickup.MessageText != string.Empty) {
			Message (pickup.MessageText);
		}
	}
	
	void OnPickupExit()
	{
		CurrentPickup = new PickupPackage();
	}

	void Message(string msgText)
	{
	}
}
