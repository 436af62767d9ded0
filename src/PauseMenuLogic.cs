/*
 * Runs a player's pause menu and the screens opened from it: how-to-play, options, credits, cheat
 * codes and yes/no confirmation. Each button handler hides the pause canvas with ToggleUI, loads a
 * prefab from Resources, points its Canvas at the owner's world camera, gives it controllers,
 * places it in front of the owner with AttachMenu, and wires its back or "No" button to
 * ReturnToPause. ReturnToPause destroys whichever screen is open and shows the pause canvas again.
 * Owner and Player are not serialized, so code must assign them before Start runs. Menu sounds and
 * music changes are posted as sound engine events on this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;
using System;

public class PauseMenuLogic : MonoBehaviour
{
    /// <summary>
    /// ButtonGroup of the pause canvas itself, cached in Start. The options and credits screens
    /// copy its controllers from here.
    /// </summary>
    private ButtonGroup _ButtonGroup;

    [NonSerialized]
    public GameObject PauseCanvas;

    [NonSerialized]
    public GameObject HowToPlayCanvas;

    [NonSerialized]
    public GameObject OptionsCanvas;

    [NonSerialized]
    public GameObject CreditsCanvas;

    [NonSerialized]
    public GameObject CheatCodesCanvas;

    [NonSerialized]
    public GameObject ConfirmationCanvas;

    /// <summary>
    /// The canvas currently in front of the player. AttachMenu sets it and ReturnToPause resets it
    /// to PauseCanvas.
    /// </summary>
    [NonSerialized]
    public GameObject CurrCanvas;

    [NonSerialized]
    public GameObject Owner;

    [NonSerialized]
    public PlayerController Player;

    // Use this for initialization
    void Start()
    {
        // The component sits on the pause canvas, so the pause canvas is this object.
        PauseCanvas = gameObject;
        CurrCanvas = PauseCanvas;

        // AttachMenu dereferences Owner, so Owner must already be set here or Start throws.
        AttachMenu(PauseCanvas);

        PauseCanvas.GetComponent<ButtonGroup>().MyControllers.Add(Player.MyController);

        _ButtonGroup = GetComponent<ButtonGroup>();
        // Music is paused for as long as the menu is enabled. OnDisable posts the matching resume
        // event.
        PauseMusic();
    }

    void OnDisable()
    {
        ResumeMusic();
    }

    /// <summary>
    /// Ignores its parameter and toggles pause for the stored Owner.
    /// </summary>
    public void ResumeGameButton(GameObject owner)
    {
        PauseLogic.TogglePause(Owner);
        PlayConfirmSound();
    }

    /// <summary>
    /// Follows the same build steps as the other screen handlers. It also shows only the control
    /// text that fits the current input: keyboard text when no gamepad is active, gamepad text
    /// otherwise.
    /// </summary>
    public void HowToPlayButton(GameObject owner)
    {
        ToggleUI(PauseCanvas, false);
        HowToPlayCanvas = Instantiate(Resources.Load("Util/HowToPlayCanvas")) as GameObject;
        HowToPlayCanvas.GetComponent<Canvas>().worldCamera = (owner.GetComponent<PlayerController>().MyWorldCamera.GetComponent<Camera>());
        HowToPlayCanvas.GetComponent<Canvas>().planeDistance = 1;
        HowToPlayCanvas.GetComponent<ButtonGroup>().MyControllers.Add(Player.MyController);

        AttachMenu(HowToPlayCanvas);

        HowToPlayCanvas.transform.FindChild("ResumeButton").GetComponent<Button>().onClick.AddListener(() => ReturnToPause());

        HowToPlayCanvas.GetComponent<Canvas>().worldCamera = (owner.GetComponent<PlayerController>().MyWorldCamera.GetComponent<Camera>());

        if (ControllerWrapper.NumActiveGamepads() == 0)
        {
            HowToPlayCanvas.transform.FindChild("Controls").FindChild("Keyboard Input").GetComponent<Text>().enabled = true;
            HowToPlayCanvas.transform.FindChild("Controls").FindChild("Gamepad Input").GetComponent<Text>().enabled = false;
        }
        else
        {
            HowToPlayCanvas.transform.FindChild("Controls").FindChild("Keyboard Input").GetComponent<Text>().enabled = false;
            HowToPlayCanvas.transform.FindChild("Controls").FindChild("Gamepad Input").GetComponent<Text>().enabled = true;
        }
        PlayConfirmSound();
    }

    public void OptionsButton(GameObject owner)
    {
        ToggleUI(PauseCanvas, false);

        OptionsCanvas = Instantiate(Resources.Load("Util/OptionsCanvas")) as GameObject;
        OptionsCanvas.GetComponent<Canvas>().worldCamera = (owner.GetComponent<PlayerController>().MyWorldCamera.GetComponent<Camera>());
        OptionsCanvas.GetComponent<Canvas>().planeDistance = 1;

        // Copies the pause menu's controllers through AddControllersTo, instead of adding only
        // Player.MyController as the other screens do.
        _ButtonGroup.AddControllersTo(ref OptionsCanvas.GetComponent<ButtonGroup>().MyControllers);

        AttachMenu(OptionsCanvas);

        // Full Screen
        GameObject fullScreenButton = OptionsCanvas.transform.FindChild("FullScreen").gameObject;
        fullScreenButton.GetComponent<Button>().onClick.AddListener(() => ToggleFullScreen());
        fullScreenButton.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = Screen.fullScreen;
        fullScreenButton.transform.FindChild("Toggle").GetComponent<Toggle>().onValueChanged.AddListener((bool val) =>
        {
            Screen.fullScreen = !Screen.fullScreen;
            OptionsCanvas.transform.FindChild("FullScreen").FindChild("Toggle").GetComponent<Toggle>().isOn = !Screen.fullScreen;
        });

        // Resolution
        Dropdown resolutionDropdown = OptionsCanvas.transform.FindChild("Resolution").FindChild("Dropdown").GetComponent<Dropdown>();

        // Add resolutions to the menu options
        var resolutions = new System.Collections.Generic.List<String>();
        // Options are built in the same order as Screen.resolutions, so a dropdown index maps
        // straight back to that array. Choosing option 2 applies Screen.resolutions[2] and keeps
        // the current full-screen state.
        foreach (Resolution resolution in Screen.resolutions)
        {
            resolutions.Add(resolution.ToString());
        }
        resolutionDropdown.ClearOptions();
        resolutionDropdown.AddOptions(resolutions);
        resolutionDropdown.onValueChanged.AddListener((int index) => { Screen.SetResolution(Screen.resolutions[index].width, Screen.resolutions[index].height, Screen.fullScreen); });

        // Resume Button
        OptionsCanvas.transform.FindChild("ResumeButton").GetComponent<Button>().onClick.AddListener(() => ReturnToPause());
        PlayConfirmSound();
    }

    public void CreditsScreen(GameObject owner)
    {
        ToggleUI(PauseCanvas, false);

        CreditsCanvas = Instantiate(Resources.Load("Util/CreditsCanvas")) as GameObject;
        CreditsCanvas.GetComponent<Canvas>().worldCamera = (owner.GetComponent<PlayerController>().MyWorldCamera.GetComponent<Camera>());
        CreditsCanvas.GetComponent<Canvas>().planeDistance = 1;

        _ButtonGroup.AddControllersTo(ref CreditsCanvas.GetComponent<ButtonGroup>().MyControllers);

        AttachMenu(CreditsCanvas);

        // Resume Button
        CreditsCanvas.transform.FindChild("ResumeButton").GetComponent<Button>().onClick.AddListener(() => ReturnToPause());
        PlayConfirmSound();
    }

    public void CheatButton(GameObject owner)
    {
        ToggleUI(PauseCanvas, false);

        CheatCodesCanvas = Instantiate(Resources.Load("Util/CheatCodesCanvas")) as GameObject;
        CheatCodesCanvas.GetComponent<Canvas>().worldCamera = (owner.GetComponent<PlayerController>().MyWorldCamera.GetComponent<Camera>());
        CheatCodesCanvas.GetComponent<Canvas>().planeDistance = 1;
        CheatCodesCanvas.GetComponent<ButtonGroup>().MyControllers.Add(Player.MyController);

        AttachMenu(CheatCodesCanvas);

        // Resume Button
        CheatCodesCanvas.transform.FindChild("ResumeButton").GetComponent<Button>().onClick.AddListener(() => ReturnToPause());
        PlayConfirmSound();
    }

    public void RestartGameButton(GameObject owner)
    {
        ToggleUI(PauseCanvas, false);

        ConfirmationCanvas = Instantiate(Resources.Load("Util/ConfirmationCanvas")) as GameObject;
        ConfirmationCanvas.GetComponent<Canvas>().worldCamera = (owner.GetComponent<PlayerController>().MyWorldCamera.GetComponent<Camera>());
        ConfirmationCanvas.GetComponent<Canvas>().planeDistance = 1;
        ConfirmationCanvas.GetComponent<ButtonGroup>().MyControllers.Add(Player.MyController);

        AttachMenu(ConfirmationCanvas);

        ConfirmationCanvas.transform.FindChild("YesButton").GetComponent<Button>().onClick.AddListener(() => ConfirmedRestartButton());
        ConfirmationCanvas.transform.FindChild("NoButton").GetComponent<Button>().onClick.AddListener(() => ReturnToPause());
        PlayConfirmSound();
    }

    public void QuitButton(GameObject owner)
    {
        ToggleUI(PauseCanvas, false);

        ConfirmationCanvas = Instantiate(Resources.Load("Util/ConfirmationCanvas")) as GameObject;
        ConfirmationCanvas.GetComponent<Canvas>().worldCamera = (owner.GetComponent<PlayerController>().MyWorldCamera.GetComponent<Camera>());
        ConfirmationCanvas.GetComponent<Canvas>().planeDistance = 1;
        ConfirmationCanvas.GetComponent<ButtonGroup>().MyControllers.Add(Player.MyController);

        AttachMenu(ConfirmationCanvas);

        ConfirmationCanvas.transform.FindChild("YesButton").GetComponent<Button>().onClick.AddListener(() => ConfirmedQuitButton());
        ConfirmationCanvas.transform.FindChild("NoButton").GetComponent<Button>().onClick.AddListener(() => ReturnToPause());
        PlayConfirmSound();
    }

    /// <summary>
    /// Destroys every submenu that is still alive. A destroyed Unity object tests false, so a
    /// screen that was never opened or is already gone is skipped. Only one screen is normally
    /// open, but checking all of them covers every caller.
    /// </summary>
    public void ReturnToPause()
    {
        if (HowToPlayCanvas)
        {
            Destroy(HowToPlayCanvas);
        }

        if (OptionsCanvas)
        {
            Destroy(OptionsCanvas);
        }

        if (CheatCodesCanvas)
        {
            Destroy(CheatCodesCanvas);
        }

        if (CreditsCanvas)
        {
            Destroy(CreditsCanvas);
        }

        if (ConfirmationCanvas)
        {
            Destroy(ConfirmationCanvas);
        }

        CurrCanvas = PauseCanvas;

        ToggleUI(PauseCanvas, true);
        PlayCancelSound();
    }

    public void ConfirmedRestartButton()
    {
        ResetMusicState();
        PlayConfirmSound();
        // Back on the pause page first, so TogglePause unpauses instead of only leaving this screen.
        CurrCanvas = PauseCanvas;
        PauseLogic.TogglePause(Owner);
        // Forces normal time before the game is reset.
        Time.timeScale = 1;
        CommandPrompt.Reset();
    }

    /// <summary>
    /// Static and stateless, so it can be bound as a listener without an instance.
    /// </summary>
    public static void ConfirmedQuitButton()
    {
        Application.Quit();
    }
    /// <summary>
    /// Flips the full-screen state, then sets the options toggle to match. It reads OptionsCanvas,
    /// so it only works while the options screen exists.
    /// </summary>
    public void ToggleFullScreen()
    {
        Screen.fullScreen = !Screen.fullScreen;

        OptionsCanvas.transform.FindChild("FullScreen").FindChild("Toggle").GetComponent<Toggle>().isOn = Screen.fullScreen;
        PlayConfirmSound();
    }

    /// <summary>
    /// Parents the menu to Owner so it moves with the player. It then places the menu 1.5 units
    /// along the world camera's forward direction from head height and turns it toward the head.
    /// Owner needs a Sensable component and a "Shaker/World Camera" child. The method also makes
    /// the menu the current canvas.
    /// </summary>
    public void AttachMenu(GameObject menu)
    {
        menu.transform.SetParent(Owner.transform);
        Vector3 _Offset = Owner.GetComponent<Sensable>().HeadOffset;
        Transform _WorldCam = Owner.transform.Find("Shaker").Find("World Camera");
        menu.transform.position = Owner.transform.position + _Offset + _WorldCam.forward * 1.5f;
        menu.transform.LookAt(Owner.transform.position + _Offset);
        CurrCanvas = menu;
    }

    /// <summary>
    /// Enables or disables UI components without deactivating any GameObject. On obj it switches
    /// Button, Text, Image, ButtonGroup and Renderer. On direct children it switches only Button,
    /// Text and Image. Each grandchild is passed back into this method, so from there down all five
    /// component types are switched again.
    /// </summary>
    public static void ToggleUI(GameObject obj, bool enable)
    {
        Button btn = obj.GetComponent<Button>();
        if (btn)
        {
            btn.enabled = enable;
        }
        Text txt = obj.GetComponent<Text>();
        if (txt)
        {
            txt.enabled = enable;
        }
        Image img = obj.GetComponent<Image>();
        if (img)
        {
            img.enabled = enable;
        }
        ButtonGroup grp = obj.GetComponent<ButtonGroup>();
        if (grp)
        {
            grp.enabled = enable;
        }
        Renderer rendCom = obj.GetComponent<Renderer>();
        if (rendCom)
        {
            rendCom.enabled = enable;
        }
        foreach (Transform child in obj.transform)
        {
            btn = child.GetComponent<Button>();
            if (btn)
            {
                btn.enabled = enable;
            }
            txt = child.GetComponent<Text>();
            if (txt)
            {
                txt.enabled = enable;
            }
            img = child.GetComponent<Image>();
            if (img)
            {
                img.enabled = enable;
            }
            foreach (Transform grandchild in child)
            {
                ToggleUI(grandchild.gameObject, enable);
            }

        }
    }

    /// <summary>
    /// Each sound helper posts a named event to the sound engine, using this object as the emitter.
    /// </summary>
    private void PlayConfirmSound()
    {
        AkSoundEngine.PostEvent("menuConfirm", gameObject);
    }

    private void PlayCancelSound()
    {
        AkSoundEngine.PostEvent("menuCancel", gameObject);
    }

    private void PauseMusic()
    {
        AkSoundEngine.PostEvent("pauseMusic", gameObject);
    }

    private void ResumeMusic()
    {
        AkSoundEngine.PostEvent("unPauseMusic", gameObject);
    }

    private void ResetMusicState()
    {
        AkSoundEngine.PostEvent("enterHall", gameObject);
    }

    private void QuitMusicState()
    {
        AkSoundEngine.PostEvent("enterMenu", gameObject);
    }
}
