using UnityEngine;

/// <summary>
/// Drives a player from its own gamepad, or from the keyboard and mouse when it has none: moves,
/// turns the body and the World Camera, fires, aims, reloads and melees with the primary gun, and
/// pauses.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public GameObject MyWorldCamera;
	public GameObject MyHudCamera;
	/// <summary>
	/// Set by PlayerManager when it spawns the player; null for the keyboard and mouse player.
	/// </summary>
	public GamePadWrapper MyController;

	float Speed = 5f;
	// Units per second squared at which the body takes up the walk and sheds pushes.
	float Acceleration = 20f;
	float MouseSensitivity = 3f;
	// Degrees per second at full stick.
	float StickSensitivity = 180f;

	float Pitch;
	bool Paused;
	// The match's World, when the scene holds one.
	GameObject World;

	void Start()
	{
		SwitchCursorLockState("on");
		// In a match the player joins as the spawn points do: a side from the match's counts, then a
		// free spawn of that side (a fake spawn for the AI).
		World = GameObject.Find("World");
		if (World != null)
		{
			GameManager match = World.GetComponent<GameManager>();
			Faction faction = GetComponent<Faction>();
			faction.Side = Faction.GetOpenFaction(ref match.SideCounts);
			GameObject spawn = faction.Side == Sides.AI ? match.GetRandomFakeSpawn().gameObject : match.GetRandomSpawn(faction.Side).gameObject;
			transform.position = spawn.transform.position;
			World.SendMessage("OnPlayerCreated", gameObject);
		}
	}

	void Update()
	{
		if (MyController != null ? MyController.Buttons.Start == ButtonStateWrapper.Pressed : Input.GetKeyDown(KeyCode.Escape))
		{
			PauseLogic.TogglePause(gameObject);
		}
		if (Paused)
		{
			return;
		}

		Vector2 move, look;
		bool fireHeld, firePressed, reload, melee, aimOn, aimOff;
		if (MyController != null)
		{
			move = MyController.Sticks.LeftStick;
			look = MyController.Sticks.RightStick * StickSensitivity * Time.deltaTime;
			firePressed = MyController.Buttons.RightTrigger == ButtonStateWrapper.Pressed;
			fireHeld = firePressed || MyController.Buttons.RightTrigger == ButtonStateWrapper.Down;
			reload = MyController.Buttons.RightShoulder == ButtonStateWrapper.Pressed;
			melee = MyController.Buttons.B == ButtonStateWrapper.Pressed;
			aimOn = MyController.Buttons.LeftTrigger == ButtonStateWrapper.Pressed;
			aimOff = MyController.Buttons.LeftTrigger == ButtonStateWrapper.Released;
		}
		else
		{
			move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
			look = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")) * MouseSensitivity;
			firePressed = Input.GetMouseButtonDown(0);
			fireHeld = Input.GetMouseButton(0);
			reload = Input.GetKeyDown(KeyCode.R);
			melee = Input.GetKeyDown(KeyCode.F);
			aimOn = Input.GetMouseButtonDown(1);
			aimOff = Input.GetMouseButtonUp(1);
		}

		Rigidbody body = GetComponent<Rigidbody>();
		Vector3 walk = transform.TransformDirection(new Vector3(move.x, 0, move.y)) * Speed;
		walk.y = body.velocity.y;
		body.velocity = Vector3.MoveTowards(body.velocity, walk, Acceleration * Time.deltaTime);
		// The body turns left and right; the World Camera alone looks up and down.
		transform.Rotate(0, look.x, 0);
		Pitch = Mathf.Clamp(Pitch - look.y, -80f, 80f);
		MyWorldCamera.transform.localRotation = Quaternion.Euler(Pitch, 0, 0);

		GameObject primary = GetComponent<Inventory>().Primary;
		if (primary == null)
		{
			return;
		}
		Gun gun = primary.GetComponent<Gun>();
		// Automatic guns fire while the trigger is held, the others once per pull.
		if (gun.Automatic ? fireHeld : firePressed)
		{
			gun.Shoot();
		}
		if (reload)
		{
			gun.Reload();
		}
		if (melee)
		{
			gun.Melee();
		}
		if (aimOn || aimOff)
		{
			gun.SetScope(aimOn);
		}
	}

	void SwitchCursorLockState(string state)
	{
		Cursor.lockState = state == "on" ? CursorLockMode.Locked : CursorLockMode.None;
		Cursor.visible = state != "on";
	}

	void OnTogglePause()
	{
		Paused = !Paused;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	void OnDeath()
	{
		if (!enabled)
		{
			return;
		}
		enabled = false;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		PlayerManager.PlayersAlive--;
	}

	/// <summary>
	/// Frees the pad so the next spawn (after a restart) can claim it again, and leaves the match.
	/// </summary>
	void OnDestroy()
	{
		if (MyController != null)
		{
			MyController.Release();
		}
		if (World != null)
		{
			World.SendMessage("OnPlayerLeft", gameObject);
		}
	}
}
