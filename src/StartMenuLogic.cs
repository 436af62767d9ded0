/*
 * Runs the start menu. It swaps the start canvas for sub-canvases loaded from Resources (join,
 * how-to-play, options, credits, quit confirmation), lets up to four player slots join, and counts
 * down before loading the level. Each frame, Update polls the gamepads and keyboard to mark slots
 * Ready, to start the countdown coroutine once any slot is Ready, or to cancel it. Connect and
 * disconnect handlers, subscribed in Start, keep the static ReadyArray and the join buttons'
 * labels in step. ReturnToStart destroys whichever sub-canvas is open and shows the start canvas
 * again. When NumActiveGamepads is zero, the keyboard drives slot 0, so most UI steps pick between
 * gamepad and keyboard prompts by that count.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

/// <summary>
/// ButtonGroup provides the controller list that Start fills. AkGameObj sits on the same game
/// object that every PostEvent call here passes.
/// </summary>
[RequireComponent(typeof(ButtonGroup))]
[RequireComponent(typeof(AkGameObj))]

public class StartMenuLogic : MonoBehaviour {

	/// <summary>
	/// SceneManager.LoadScene loads this scene name when the countdown reaches zero, so the scene
	/// must be in the build settings.
	/// </summary>
	public string LevelName = "LevelGenerationTest";
	ButtonGroup _ButtonGroup;

	/// <summary>
	/// Start finds this camera by object name and assigns it as worldCamera on every canvas it
	/// instantiates, so those canvases render and take pointer events through it.
	/// </summary>
	Camera MenuCamera;

	/// <summary>
	/// These canvas fields are set only at runtime. StartCanvas is this object, and each other
	/// field stays null until its button handler instantiates it. A null JoinGameCanvas turns off
	/// all join and start polling.
	/// </summary>
	[System.NonSerialized]
	public GameObject StartCanvas;
	[System.NonSerialized]
	public GameObject JoinGameCanvas;
	[System.NonSerialized]
	public GameObject HowToPlayCanvas;
	[System.NonSerialized]
	public GameObject OptionsCanvas;
	[System.NonSerialized]
	public GameObject CreditsCanvas;
	[System.NonSerialized]
	public GameObject ConfirmationCanvas;

	/// <summary>
	/// This prefab is cloned under a slot's join button when that slot becomes Ready.
	/// </summary>
	public GameObject ReadyModel;
	/// <summary>
	/// The clones are indexed by slot 0–3, and the disconnect handler destroys a slot's clone.
	/// </summary>
	[System.NonSerialized]
	public GameObject[] ReadyModels = new GameObject[4];
	/// <summary>
	/// One state per controller slot. Because the field is public and static, other classes can
	/// read it as StartMenuLogic.ReadyArray, and it keeps its values through LoadScene.
	/// </summary>
	public static ReadyStates[] ReadyArray = new ReadyStates[4];
	/// <summary>
	/// StartAfterDelay fills this array in the order the "Join Button" children appear under the
	/// join canvas, so that child order decides which slot each button serves.
	/// </summary>
	[System.NonSerialized]
	public Button[] JoinGameButtons = new Button[4]; // need this for when controller is unplugged, to set text correctly

	public float CountdownTime = 5.0f; // in seconds
	/// <summary>
	/// This flag is true while StartCountdown runs. It stops StartGameCheck from starting the
	/// countdown again, and it is the only state in which CancelStartCheck does anything.
	/// </summary>
	bool CountingDown = false;

	/// <summary>
	/// This holds a single iterator, created in Start and again after each cancel. A stopped
	/// iterator would resume mid-loop rather than restart, so a fresh one is needed for the next
	/// countdown to begin at the full CountdownTime.
	/// </summary>
	IEnumerator CountdownEnumerator;


	public enum ReadyStates
	{
		NotConnected,
		NotReady,
		Ready
	}


	/// <summary>
	/// Pairs a join button's object with its slot index, so one call can update both ReadyArray and
	/// that button's labels.
	/// </summary>
	public struct JoinOrStartInfo
	{
		public GameObject obj;
		public int index;

		public JoinOrStartInfo(GameObject _obj, int _index)
		{
			obj = _obj; 
			index = _index;
		}
	}

	void Start()
	{
		Cursor.visible = true;
		_ButtonGroup = GetComponent<ButtonGroup>();
		StartCanvas = this.gameObject;

		MenuCamera = GameObject.Find("Menu Camera").GetComponent<Camera>();
		// Seeds each slot from the current connection state, so pads plugged in before the menu
		// opened begin as NotReady rather than NotConnected.
		for(int i = 0; i < 4; ++i)
		{
			ReadyArray[i] = ControllerWrapper.GamePads[i].Connected ? ReadyStates.NotReady : ReadyStates.NotConnected;
		}

		// Every pad is registered with this menu's ButtonGroup. Those controllers are later copied
		// into each sub-canvas's ButtonGroup.
		foreach(GamePadWrapper pad in ControllerWrapper.GamePads)
		{
			_ButtonGroup.MyControllers.Add (pad);
			pad.OnConnect += ControllerConnectResponse;
			pad.OnDisconnect += ControllerDisconnectResponse;
		}

		// The countdown is created here but not started. StartGameCheck starts it.
		CountdownEnumerator = StartCountdown ();

        AkSoundEngine.PostEvent("playMusic", gameObject);
	}
	void Update()
	{
		// Order matters here. A Space press that joins slot 0 is deferred a frame by JoinDelay, so
		// StartGameCheck in the same frame doesn't yet see a Ready slot. The first Space press
		// therefore only joins, and a later press starts the countdown.
		JoinGameCheck ();
		StartGameCheck ();
		CancelStartCheck ();

		// The cursor is forced visible again every frame, so anything that hides it elsewhere is
		// undone here.
		if (!UnityEngine.Cursor.visible)
			UnityEngine.Cursor.visible = true;
	}

	public void StartButton()
	{	PlayConfirmSound ();

		StartCoroutine (StartAfterDelay ());

	}

	IEnumerator StartAfterDelay()
	{
		// The join canvas is created at most once. If the start button is pressed again while it
		// exists, nothing more happens.
		yield return null; // wait a frame so it doesn't skip a button when another canvas gets braphed

		if(JoinGameCanvas == null)
		{
			PauseMenuLogic.ToggleUI(StartCanvas, false);
			JoinGameCanvas = (GameObject)Instantiate (Resources.Load("Util/StartGameCanvas"), StartCanvas.transform.position, StartCanvas.transform.rotation);
			// The join canvas is placed at a fixed world position and faced along -Z, whatever the
			// start canvas's position.
			JoinGameCanvas.transform.position = new Vector3 (10.46f, 16.28f, -19.77f);
			JoinGameCanvas.transform.forward = -Vector3.forward;
			JoinGameCanvas.GetComponent<Canvas>().worldCamera = MenuCamera;
			// turn on NOTCONNECTED text wherever needed
			int i = 0;
			foreach(Transform trans in JoinGameCanvas.transform)
			{
				if(trans.name.Contains("Join Button"))
				{
					JoinGameButtons[i] = trans.GetComponent<NewButton>();

					// remove join buttons of nonconnected
					if(ReadyArray[i] == ReadyStates.NotConnected)
					{
						trans.Find ("NotConnected").GetComponent<Text>().enabled = true;
						trans.Find ("NotConnectedImage").GetComponent<Image>().enabled = true;
						trans.Find ("JoinText").GetComponent<Text>().enabled = false;
						trans.Find ("AImage").GetComponent<Image>().enabled = false;
					}
					// With no gamepad active, the button named exactly "Join Button" hides all
					// gamepad and not-connected labels and shows the Space prompt, so the keyboard
					// player can join through it.
					if(ControllerWrapper.NumActiveGamepads() == 0 && trans.name == "Join Button")
					{
						trans.Find ("NotConnected").GetComponent<Text>().enabled = false;
						trans.Find ("NotConnectedImage").GetComponent<Image>().enabled = false;
						trans.Find ("JoinText").GetComponent<Text>().enabled = false;
						trans.Find ("AImage").GetComponent<Image>().enabled = false;
						trans.Find ("JoinText Keyboard").GetComponent<Text>().enabled = true;
						trans.Find ("SpaceImage").GetComponent<Image>().enabled = true;
					}
					++i;
				}
			}
		}
	}
	public void HowToPlayButton()
	{		PlayConfirmSound ();

		PauseMenuLogic.ToggleUI(StartCanvas, false);
		// The rotation given here is overridden two lines later, when forward is set opposite to
		// the start canvas.
		HowToPlayCanvas = (GameObject)Instantiate (Resources.Load("Util/HowToPlayCanvasStart"), StartCanvas.transform.position, Quaternion.Inverse(StartCanvas.transform.rotation));
		HowToPlayCanvas.transform.position = new Vector3 (11.02f, 16.123f, -19.45f);
		HowToPlayCanvas.transform.forward = -StartCanvas.transform.forward;
		_ButtonGroup.AddControllersTo(ref HowToPlayCanvas.GetComponent<ButtonGroup>().MyControllers); // add restart controllers to resume button indexing
		HowToPlayCanvas.GetComponent<Canvas>().worldCamera = MenuCamera;
		// Resume tears the sub-canvas down through ReturnToStart and shows the start canvas again.
		Button resumeButton = HowToPlayCanvas.transform.FindChild("ResumeButton").GetComponent<Button>();
		resumeButton.onClick.AddListener(ReturnToStart);

		// get controls text
		if(ControllerWrapper.NumActiveGamepads() == 0)
		{
			HowToPlayCanvas.transform.FindChild("Controls").FindChild("Keyboard Input").GetComponent<Text>().enabled = true;
			HowToPlayCanvas.transform.FindChild("Controls").FindChild("Gamepad Input").GetComponent<Text>().enabled = false;
		}
		else{
			HowToPlayCanvas.transform.FindChild("Controls").FindChild("Keyboard Input").GetComponent<Text>().enabled = false;
			HowToPlayCanvas.transform.FindChild("Controls").FindChild("Gamepad Input").GetComponent<Text>().enabled = true;

		}

	}
	public void OptionsButton()
	{		PlayConfirmSound ();

		PauseMenuLogic.ToggleUI(StartCanvas, false);
		OptionsCanvas = (GameObject)Instantiate (Resources.Load("Util/OptionsCanvasStart"), StartCanvas.transform.position, StartCanvas.transform.rotation);
		OptionsCanvas.transform.forward = -StartCanvas.transform.forward;
		_ButtonGroup.AddControllersTo(ref OptionsCanvas.GetComponent<ButtonGroup>().MyControllers); // add restart controllers to resume button indexing
		OptionsCanvas.GetComponent<Canvas>().worldCamera = MenuCamera;

		GameObject fullScreen = OptionsCanvas.transform.FindChild("FullScreen").gameObject;
		fullScreen.GetComponent<Button>().onClick.AddListener(ToggleFullScreen);
		// The toggle starts out matching the current fullscreen state. Both the button click and
		// the toggle's own change flip Screen.fullScreen, whatever bool is passed in.
		fullScreen.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = Screen.fullScreen;
		fullScreen.transform.FindChild("Toggle").GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool val) {
			Screen.fullScreen = !Screen.fullScreen; // don't understand this, but the bool passed in is the same as the toggle and onclick even after trying a few things
			OptionsCanvas.transform.FindChild("FullScreen").FindChild("Toggle").GetComponent<Toggle>().isOn = !Screen.fullScreen;
		});
		Button resumeButton = OptionsCanvas.transform.FindChild("ResumeButton").GetComponent<Button>();
		resumeButton.onClick.AddListener(ReturnToStart);

	}
	public void CreditsScreen()
	{		PlayConfirmSound ();

		PauseMenuLogic.ToggleUI(StartCanvas, false);
		CreditsCanvas = (GameObject)Instantiate (Resources.Load("Util/CreditsCanvasStart"), StartCanvas.transform.position, StartCanvas.transform.rotation);
		CreditsCanvas.transform.forward = -StartCanvas.transform.forward;
		_ButtonGroup.AddControllersTo(ref CreditsCanvas.GetComponent<ButtonGroup>().MyControllers); // add restart controllers to resume button indexing
		CreditsCanvas.GetComponent<Canvas>().worldCamera = MenuCamera;
		Button resumeButton = CreditsCanvas.transform.FindChild("ResumeButton").GetComponent<Button>();
		resumeButton.onClick.AddListener(ReturnToStart);
	}
	public void QuitButton()
	{		PlayConfirmSound ();

		PauseMenuLogic.ToggleUI(StartCanvas, false);
		// The confirmation canvas is faced opposite to the start canvas and then moved to a fixed
		// world position.
		ConfirmationCanvas = (GameObject)Instantiate (Resources.Load("Util/ConfirmationCanvasStart"), StartCanvas.transform.position, StartCanvas.transform.rotation);
		ConfirmationCanvas.transform.forward = -StartCanvas.transform.forward;
		ConfirmationCanvas.transform.position = new Vector3 (11.39f, 16f, -19.39f);
		_ButtonGroup.AddControllersTo(ref ConfirmationCanvas.GetComponent<ButtonGroup>().MyControllers); // add restart controllers to resume button indexing
		ConfirmationCanvas.GetComponent<Canvas>().worldCamera = MenuCamera;
		Button yesButton = ConfirmationCanvas.transform.FindChild("YesButton").GetComponent<Button>();
		// Yes hands the quit off to PauseMenuLogic. No closes this canvas the same way Resume does
		// on the other sub-canvases.
		yesButton.onClick.AddListener(PauseMenuLogic.ConfirmedQuitButton);
		Button noButton = ConfirmationCanvas.transform.FindChild("NoButton").GetComponent<Button>();
		noButton.onClick.AddListener(ReturnToStart);
	}

	public void JoinOrStartGameButton(JoinOrStartInfo info)
	{
		// JoinGameCheck calls this on every frame that a pad's A state reads Pressed, so this
		// early return keeps each slot to a single Ready model.
		if(ReadyArray[info.index] == ReadyStates.Ready)
			return; // don't do any of the rest if already joined

		ReadyArray[info.index] = ReadyStates.Ready;

		ReadyModels[info.index] = Instantiate (ReadyModel);
		ReadyModels[info.index].transform.parent = info.obj.transform;
		// The model is parented to the join button and placed 2 local units below it, so it moves
		// with the button.
		ReadyModels[info.index].transform.localPosition = new Vector3 (0, -2, 0);
		ReadyModels[info.index].transform.forward = info.obj.transform.forward; // make sure it is visible

		info.obj.transform.Find("ReadyText").GetComponent<Text>().enabled = true;
		info.obj.transform.Find ("JoinText").GetComponent<Text>().enabled = false;
		info.obj.transform.Find ("AImage").GetComponent<Image>().enabled = false;

		// Slot 0 with no gamepads is the keyboard player, so its Space join prompt is hidden once
		// it has joined.
		if(ControllerWrapper.NumActiveGamepads() == 0 && info.index == 0)
		{
			info.obj.transform.Find("JoinText Keyboard").GetComponent<Text>().enabled = false;
			info.obj.transform.Find("SpaceImage").GetComponent<Image>().enabled = false;
		}

		// turn on "press to start" once a player is ready
		if(ControllerWrapper.NumActiveGamepads () == 0)
		{
			JoinGameCanvas.transform.Find("PressToStart").GetComponent<Text>().enabled = false;
			JoinGameCanvas.transform.Find("StartButtonImage").GetComponent<Image>().enabled = false;
			JoinGameCanvas.transform.Find("PressToStart Keyboard").GetComponent<Text>().enabled = true;
			JoinGameCanvas.transform.Find("SpaceButtonImage").GetComponent<Image>().enabled = true;
		}
		else{
			JoinGameCanvas.transform.Find("PressToStart").GetComponent<Text>().enabled = true;
			JoinGameCanvas.transform.Find("StartButtonImage").GetComponent<Image>().enabled = true;
			JoinGameCanvas.transform.Find("PressToStart Keyboard").GetComponent<Text>().enabled = false;
			JoinGameCanvas.transform.Find("SpaceButtonImage").GetComponent<Image>().enabled = false;
		}
	}

	/// <summary>
	/// The FullScreen button's click runs this. It flips the screen mode and then writes the toggle
	/// from Screen.fullScreen read straight afterwards.
	/// </summary>
	public void ToggleFullScreen()
	{
		Screen.fullScreen = !Screen.fullScreen; // don't understand this, but the bool passed in is the same as the toggle and onclick even after trying a few things
		OptionsCanvas.transform.FindChild("FullScreen").FindChild("Toggle").GetComponent<Toggle>().isOn = !Screen.fullScreen;
	}

	public void ReturnToStart()
	{		PlayCancelSound ();

		// Only the sub-canvases that currently exist are destroyed. JoinGameCanvas isn't touched,
		// so once created it stays up.
		if(HowToPlayCanvas)
			Destroy (HowToPlayCanvas);
		if(OptionsCanvas)
			Destroy (OptionsCanvas);
		if(CreditsCanvas)
			Destroy (CreditsCanvas);
		if(ConfirmationCanvas)
			Destroy (ConfirmationCanvas);

		PauseMenuLogic.ToggleUI(StartCanvas, true);
	}

	void ControllerConnectResponse(int index)
	{
		// Reconnecting always resets the slot to NotReady, even if it was Ready before it
		// unplugged. The player has to join again.
		ReadyArray[index] = ReadyStates.NotReady;
		// Before the join canvas exists only ReadyArray changes, and StartAfterDelay reads it when
		// it builds the buttons.
		if(JoinGameCanvas != null)
		{
			JoinGameButtons[index].transform.Find ("NotConnected").GetComponent<Text>().enabled = false;
			JoinGameButtons[index].transform.Find ("NotConnectedImage").GetComponent<Image>().enabled = false;
			JoinGameButtons[index].transform.Find ("JoinText").GetComponent<Text>().enabled = true;
			JoinGameButtons[index].transform.Find ("AImage").GetComponent<Image>().enabled = true;
			JoinGameButtons[index].transform.Find ("ReadyText").GetComponent<Text>().enabled = false;

			// For the button named exactly "Join Button", this decides between the keyboard prompt
			// and the gamepad prompt again, because this connection may have changed
			// NumActiveGamepads.
			if(JoinGameButtons[index].name == "Join Button")
			{
				if(ControllerWrapper.NumActiveGamepads() == 0)
				{
					JoinGameButtons[index].transform.Find ("NotConnected").GetComponent<Text>().enabled = false;
					JoinGameButtons[index].transform.Find ("NotConnectedImage").GetComponent<Image>().enabled = false;
					JoinGameButtons[index].transform.Find ("JoinText").GetComponent<Text>().enabled = false;
					JoinGameButtons[index].transform.Find ("AImage").GetComponent<Image>().enabled = false;
					JoinGameButtons[index].transform.Find ("JoinText Keyboard").GetComponent<Text>().enabled = true;
					JoinGameButtons[index].transform.Find ("SpaceImage").GetComponent<Image>().enabled = true;
				}
				else{
					JoinGameButtons[index].transform.Find ("JoinText Keyboard").GetComponent<Text>().enabled = false;
					JoinGameButtons[index].transform.Find ("SpaceImage").GetComponent<Image>().enabled = false;
				}
			}
		}
	}

	void ControllerDisconnectResponse(int index)
	{
		ReadyArray[index] = ReadyStates.NotConnected;


		if(JoinGameCanvas != null)
		{
			JoinGameButtons[index].transform.Find ("NotConnected").GetComponent<Text>().enabled = true;
			JoinGameButtons[index].transform.Find ("NotConnectedImage").GetComponent<Image>().enabled = true;
			JoinGameButtons[index].transform.Find ("JoinText").GetComponent<Text>().enabled = false;
			JoinGameButtons[index].transform.Find ("AImage").GetComponent<Image>().enabled = false;
			JoinGameButtons[index].transform.Find ("ReadyText").GetComponent<Text>().enabled = false;
			// The slot's Ready model is removed along with its Ready label. If the slot rejoins,
			// JoinOrStartGameButton makes a new model.
			Destroy (ReadyModels[index]);

			// Counts the players still ready. When none are left, a running countdown stops and the
			// start prompts are hidden in both input modes.
			int numPlayers = 0;
			foreach(ReadyStates state in ReadyArray)
			{
				if(state == ReadyStates.Ready)
					++numPlayers;
			}
			if(numPlayers == 0)
			{
				CancelStartCheck ();
				// This runs after CancelStartCheck, which turns one start prompt back on. Both
				// branches then hide all four start prompt elements.
				if(ControllerWrapper.NumActiveGamepads() == 0)
				{
					JoinGameCanvas.transform.Find("PressToStart").GetComponent<Text>().enabled = false;
					JoinGameCanvas.transform.Find("StartButtonImage").GetComponent<Image>().enabled = false;
					JoinGameCanvas.transform.Find("PressToStart Keyboard").GetComponent<Text>().enabled = false;
					JoinGameCanvas.transform.Find("SpaceButtonImage").GetComponent<Image>().enabled = false;

				}
				else{
					JoinGameCanvas.transform.Find("PressToStart").GetComponent<Text>().enabled = false;
					JoinGameCanvas.transform.Find("StartButtonImage").GetComponent<Image>().enabled = false;
					JoinGameCanvas.transform.Find("PressToStart Keyboard").GetComponent<Text>().enabled = false;
					JoinGameCanvas.transform.Find("SpaceButtonImage").GetComponent<Image>().enabled = false;
				}
			}
		}
	}

	IEnumerator StartCountdown()
	{ChangeMusicState ();

		CountingDown = true;
		// JoinGameCanvas is always set by the time this runs, because StartGameCheck returns early
		// while it is null.
		Text countdownText = JoinGameCanvas.transform.Find ("CountdownNumber").GetComponent<Text>();
		Image curtain = JoinGameCanvas.transform.Find ("Curtain").GetComponent<Image>();
		countdownText.enabled = true;
		curtain.enabled = true;
		if(ControllerWrapper.NumActiveGamepads() == 0)
		{
			JoinGameCanvas.transform.Find("PressToStart").GetComponent<Text>().enabled = false;
			JoinGameCanvas.transform.Find("StartButtonImage").GetComponent<Image>().enabled = false;
			JoinGameCanvas.transform.Find("PressToStart Keyboard").GetComponent<Text>().enabled = false;
			JoinGameCanvas.transform.Find("SpaceButtonImage").GetComponent<Image>().enabled = false;

			JoinGameCanvas.transform.Find("PressToCancel").GetComponent<Text>().enabled = false;
			JoinGameCanvas.transform.Find("BButtonImage").GetComponent<Image>().enabled = false;
			JoinGameCanvas.transform.Find("PressToCancel Keyboard").GetComponent<Text>().enabled = true;
			JoinGameCanvas.transform.Find("EscButtonImage").GetComponent<Image>().enabled = true;
		}
		else{
			JoinGameCanvas.transform.Find("PressToStart").GetComponent<Text>().enabled = false;
			JoinGameCanvas.transform.Find("StartButtonImage").GetComponent<Image>().enabled = false;
			JoinGameCanvas.transform.Find("PressToStart Keyboard").GetComponent<Text>().enabled = false;
			JoinGameCanvas.transform.Find("SpaceButtonImage").GetComponent<Image>().enabled = false;

			JoinGameCanvas.transform.Find("PressToCancel").GetComponent<Text>().enabled = true;
			JoinGameCanvas.transform.Find("BButtonImage").GetComponent<Image>().enabled = true;
			JoinGameCanvas.transform.Find("PressToCancel Keyboard").GetComponent<Text>().enabled = false;
			JoinGameCanvas.transform.Find("EscButtonImage").GetComponent<Image>().enabled = false;
		}
		float timer = CountdownTime;
		while(timer > 0.0f)
		{
			// Shows the whole seconds left, rounded up. With CountdownTime 5, a timer of 5 or 4.3
			// shows "5" and 0.2 shows "1".
			int roundedUp = Mathf.CeilToInt(timer);
			string prevText = countdownText.text;
			countdownText.text = roundedUp.ToString();

			// The tick sound plays only when the displayed digit changes. Over a 5-second
			// countdown that means once as each of 5, 4, 3, 2, 1 first appears.
			if(prevText != countdownText.text)
			{
				PlayConfirmSound ();
			}

			// black color change:
			curtain.color = (((CountdownTime - timer) / CountdownTime) * Color.black);
			// The timer is lowered after the display update. The loop exits on the first frame the
			// timer drops to 0 or below, and then the scene loads.
			timer -= Time.deltaTime;
			yield return null;
		}

		// The same music event is posted when the countdown begins and again when it ends.
		ChangeMusicState ();
		SceneManager.LoadScene (LevelName);
	}

	public void JoinGameCheck()
	{
		if(JoinGameCanvas != null)
		{
			// Pad i joins slot i through JoinGameButtons[i]. The loop runs to GamePads.Count,
			// while the button array holds four entries.
			for(int i = 0; i < ControllerWrapper.GamePads.Count; ++i)
			{
				if(ControllerWrapper.GamePads[i].Buttons.A == ButtonStateWrapper.Pressed)
				{
					JoinOrStartGameButton(new JoinOrStartInfo(JoinGameButtons[i].gameObject, i));
				}
			}
			if(Input.GetKeyDown(KeyCode.Space))
			{
				// Space always joins slot 0, one frame later.
				StartCoroutine (JoinDelay ());
			}
		}
	}

	IEnumerator JoinDelay()
	{
		yield return null;
		// Deferring by a frame keeps StartGameCheck, which also reacts to Space, from seeing slot
		// 0 Ready on the same press that joined it.
		JoinOrStartGameButton (new JoinOrStartInfo (JoinGameButtons [0].gameObject, 0));
	}

	public void StartGameCheck()
	{
		if(JoinGameCanvas == null || CountingDown)
			return;
		bool foundControllerReady = false;
		// One Ready slot is enough for the countdown to start.
		foreach(ReadyStates state in ReadyArray)
		{
			if(state == ReadyStates.Ready)
			{
				foundControllerReady = true;
				break;
			}
		}
		if(!foundControllerReady)
			return;

		for(int i = 0; i < ControllerWrapper.GamePads.Count; ++i)
		{
			// A Start press on any pad counts, including a pad whose own slot isn't Ready.
			if(ControllerWrapper.GamePads[i].Buttons.Start == ButtonStateWrapper.Pressed)
			{
				StartCoroutine (CountdownEnumerator);
			}
		}
		if(Input.GetKeyDown(KeyCode.Space))
		{
			StartCoroutine (CountdownEnumerator);
		}
	}

	public void CancelStartCheck()
	{
		if(!CountingDown)
			return;

		// With no slot left Ready (every ready pad unplugged) the countdown stops as on a press.
		bool cancelPressed = System.Array.IndexOf(ReadyArray, ReadyStates.Ready) < 0;
		for(int i = 0; i < ControllerWrapper.GamePads.Count; ++i)
		{
			if(ControllerWrapper.GamePads[i].Buttons.B == ButtonStateWrapper.Pressed)
			{
				cancelPressed = true;
				break;
			}
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			cancelPressed = true;
		}
		if(cancelPressed)
		{
			// The stopped iterator is replaced right away, so the next Start or Space runs a full
			// countdown from CountdownTime.
			StopCoroutine (CountdownEnumerator);
			CountdownEnumerator = StartCountdown ();
			CountingDown = false;
			Text countdownText = JoinGameCanvas.transform.Find ("CountdownNumber").GetComponent<Text>();
			Image curtain = JoinGameCanvas.transform.Find ("Curtain").GetComponent<Image>();
			JoinGameCanvas.transform.Find ("GetReady").GetComponent<Text>().enabled = false;
			countdownText.enabled = false;
			curtain.enabled = false;

			// Brings back the start prompt for the current input mode and hides every cancel
			// prompt, undoing what StartCountdown switched on.
			if(ControllerWrapper.NumActiveGamepads() == 0)
			{
				JoinGameCanvas.transform.Find("PressToStart").GetComponent<Text>().enabled = false;
				JoinGameCanvas.transform.Find("StartButtonImage").GetComponent<Image>().enabled = false;
				JoinGameCanvas.transform.Find("PressToStart Keyboard").GetComponent<Text>().enabled = true;
				JoinGameCanvas.transform.Find("SpaceButtonImage").GetComponent<Image>().enabled = true;

				JoinGameCanvas.transform.Find("PressToCancel").GetComponent<Text>().enabled = false;
				JoinGameCanvas.transform.Find("BButtonImage").GetComponent<Image>().enabled = false;
				JoinGameCanvas.transform.Find("PressToCancel Keyboard").GetComponent<Text>().enabled = false;
				JoinGameCanvas.transform.Find("EscButtonImage").GetComponent<Image>().enabled = false;
			}
			else{
				JoinGameCanvas.transform.Find("PressToStart").GetComponent<Text>().enabled = true;
				JoinGameCanvas.transform.Find("StartButtonImage").GetComponent<Image>().enabled = true;
				JoinGameCanvas.transform.Find("PressToStart Keyboard").GetComponent<Text>().enabled = false;
				JoinGameCanvas.transform.Find("SpaceButtonImage").GetComponent<Image>().enabled = false;

				JoinGameCanvas.transform.Find("PressToCancel").GetComponent<Text>().enabled = false;
				JoinGameCanvas.transform.Find("BButtonImage").GetComponent<Image>().enabled = false;
				JoinGameCanvas.transform.Find("PressToCancel Keyboard").GetComponent<Text>().enabled = false;
				JoinGameCanvas.transform.Find("EscButtonImage").GetComponent<Image>().enabled = false;
			}
		}
	}

	void ChangeMusicState()
	{
        AkSoundEngine.PostEvent("enterHall", this.gameObject);
	}

	void PlayConfirmSound()
	{
		AkSoundEngine.PostEvent("menuConfirm", this.gameObject);
	}
	void PlayCancelSound()
	{
        AkSoundEngine.PostEvent("menuCancel", this.gameObject);
	}
}
