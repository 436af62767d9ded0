/*
 * Drives the pause menus end to end through the Host harness, using keyboard and pad input helpers
 * from MenuTests. Each test opens a scene, pauses, clicks buttons found by hierarchy path, and
 * checks time scale, cursor lock, camera state and the events posted to AkSoundEngine. The level
 * tests use PauseLogic.PauseCanvases, keyed by player object, to find each player's menu. The
 * split-screen test checks that time stops only once every pad player has paused and that each
 * menu reacts only to its own pad. The last test covers the separate PauseGameManager menu in the
 * match scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuTests;

public class PauseTests : GameTest
{
    /// <summary>The level scene with a player in each given slot.</summary>
    static void OpenLevel(params int[] slots)
    {
        // The ready flags are written before Host.Open so that the scene reads them when it loads,
        // and the Run afterwards lets the scene settle before players are looked up.
        foreach (int i in slots) StartMenuLogic.ReadyArray[i] = StartMenuLogic.ReadyStates.Ready;
        Host.Open(Scenes.Level);
        Host.Run(3);
    }

    /// <summary>
    /// Pressing and then clearing the pad over two steps gives one press per call, so two calls in
    /// a row count as two separate taps.
    /// </summary>
    static void PadTap(int pad, bool a = false, bool start = false, float y = 0)
    {
        Pad(pad, a, start: start, y: y); Host.Step(); Pad(pad); Host.Step();
    }

    /// <summary>
    /// Transform.Find returns null for a missing path, so this throws instead of returning null;
    /// absence is checked with transform.Find directly, as for the how-to canvas.
    /// </summary>
    static GameObject Find(GameObject root, string path) { return root.transform.Find(path).gameObject; }

    [Fact]
    public void PlayerPausesOpensOptionsGoesBackAndResumes()
    {
        OpenLevel(0);
        GameObject player = GameObject.Find("Player1");
        Transform camera = player.GetComponent<PlayerController>().MyWorldCamera.transform;
        // The camera height is stored so the test can check that pausing lifts the camera by 50
        // and that resuming puts it back to the same height.
        float cameraY = camera.position.y;
        Assert.Same(GameObject.Find("Daemons").GetComponent<AudioSource>(), PauseLogic.Instance.DaemonAudio);

        Tap(KeyCode.Escape);
        GameObject canvas = PauseLogic.PauseCanvases[player];
        Assert.True(PauseLogic.IsPaused);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(cameraY + 50, camera.position.y, 3);
        Assert.False(camera.Find("GunShaker").gameObject.activeSelf || camera.Find("Hud Camera").gameObject.activeSelf);
        Assert.Same(player.transform, canvas.transform.parent);
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "pauseMusic");

        // Opening options adds an OptionsCanvas under the player and disables the pause menu's
        // Options button until the options are closed.
        Host.Click(Find(canvas, "Options"));
        GameObject options = Find(player, "OptionsCanvas(Clone)");
        Assert.False(Find(canvas, "Options").GetComponent<Button>().enabled);
        // The test expects the second dropdown entry, applied one step after the FullScreen click,
        // to give a screen 1600 wide.
        Find(options, "Resolution/Dropdown").GetComponent<Dropdown>().value = 1;
        Host.Click(Find(options, "FullScreen"));
        Host.Step();
        Assert.Equal(1600, Screen.width);
        Assert.True(Screen.fullScreen);
        Host.Click(Find(options, "ResumeButton"));
        Host.Step();
        // Unity's bool conversion is false for a destroyed object, so this checks that resuming
        // from options destroyed the canvas.
        Assert.False(options);
        Assert.True(Find(canvas, "Options").GetComponent<Button>().enabled);

        Tap(KeyCode.Escape);
        Assert.False(canvas);
        Assert.Empty(PauseLogic.PauseCanvases);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(cameraY, camera.position.y, 3);
        Assert.True(camera.Find("GunShaker").gameObject.activeSelf && camera.Find("Hud Camera").gameObject.activeSelf);
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "unPauseMusic");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TimeStopsOnlyWhenEveryPadPlayerPausesAndEachMenuHearsItsOwnPad()
    {
        PadsAtStart(0, 1);
        OpenLevel(0, 1);
        GameObject one = GameObject.Find("Player1"), two = GameObject.Find("Player2");
        PadTap(0, start: true);
        // After only player one pauses, time still runs; it stops only when player two pauses as
        // well.
        Assert.Equal(1, Time.timeScale);
        PadTap(1, start: true);
        Assert.Equal(0, Time.timeScale);
        ButtonGroup menuOne = PauseLogic.PauseCanvases[one].GetComponent<ButtonGroup>();
        ButtonGroup menuTwo = PauseLogic.PauseCanvases[two].GetComponent<ButtonGroup>();

        // A stick value of -0.7 on pad 1 moves only player two's selection down to
        // HowToPlayButton, while player one's menu stays at index 0.
        PadTap(1, y: -0.7f);
        Assert.Equal(0, menuOne.CurrIndex);
        Assert.Equal("HowToPlayButton", menuTwo.CurrButton.name);
        // Pressing A opens the how-to canvas under player two alone, and it shows the gamepad
        // controls text.
        PadTap(1, a: true);
        GameObject howTo = Find(two, "HowToPlayCanvas(Clone)");
        Assert.True(Find(howTo, "Controls/Gamepad Input").GetComponent<Text>().enabled);
        Assert.Null(one.transform.Find("HowToPlayCanvas(Clone)"));

        // Start closes the how-to canvas but leaves player two paused, and unpausing player one is
        // then enough to bring time back to 1.
        PadTap(1, start: true);
        Assert.False(howTo);
        Assert.True(PauseLogic.PauseCanvases.ContainsKey(two));
        PadTap(0, start: true);
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseLogic.PauseCanvases.ContainsKey(one));

        // A restart while the other player is paused: afterwards one pause keeps time running.
        PadTap(0, start: true);
        Host.Click(Find(PauseLogic.PauseCanvases[one], "Restart"));
        Host.Click(Find(one, "ConfirmationCanvas(Clone)/YesButton"));
        Host.Run(2);
        PadTap(0, start: true);
        // Player two's entry from before the reload is gone, so the single entry is the new pause,
        // and because player two is not paused time keeps running.
        Assert.Single(PauseLogic.PauseCanvases);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RestartAsksThenReloadsAtNormalTimeAndQuitAsksThenQuits()
    {
        OpenLevel(0);
        GameObject player = GameObject.Find("Player1");
        Tap(KeyCode.Escape);
        GameObject canvas = PauseLogic.PauseCanvases[player];
        Host.Click(Find(canvas, "Restart"));
        // Answering no leaves the menu open and time stopped.
        Host.Click(Find(player, "ConfirmationCanvas(Clone)/NoButton"));
        Host.Step();
        Assert.True(PauseLogic.PauseCanvases.ContainsKey(player) && Time.timeScale == 0);
        Host.Click(Find(canvas, "Restart"));
        Host.Click(Find(player, "ConfirmationCanvas(Clone)/YesButton"));
        // The yes unpauses at once, before the reload at the frame's end.
        Assert.Empty(PauseLogic.PauseCanvases);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Host.Step();
        // The old player object is destroyed by the reload, and a new Player1 takes its place.
        Assert.False(player);
        Assert.NotNull(GameObject.Find("Player1"));
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(PauseLogic.PauseCanvases);

        player = GameObject.Find("Player1");
        Tap(KeyCode.Escape);
        Host.Click(Find(PauseLogic.PauseCanvases[player], "QuitButton"));
        // The Quit button only opens a confirmation; the quit request is made only after yes is
        // clicked.
        Assert.False(Host.QuitRequested);
        Host.Click(Find(player, "ConfirmationCanvas(Clone)/YesButton"));
        Assert.True(Host.QuitRequested);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PauseGameManagerShowsItsMenuSwitchesTheCursorAndAsksBeforeQuitting()
    {
        Host.Open(Scenes.Match);
        PauseGameManager manager = Object.FindObjectOfType<PauseGameManager>();
        Host.Step();
        // This menu is shown and hidden through its CanvasGroup alpha, and the P key toggles it.
        CanvasGroup pause = manager.pauseMenu.GetComponent<CanvasGroup>();
        Assert.Equal(0, pause.alpha);

        Tap(KeyCode.P);
        Assert.Equal(1, pause.alpha);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Its buttons: resume; a submenu's shows it and hides the one before; quit asks, and yes quits.
        Host.Click(Find(manager.pauseMenu, "ClosePauseMenu"));
        Assert.Equal(0, pause.alpha);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Tap(KeyCode.P);
        Host.Click(Find(manager.pauseMenu, "SubMenu1Button"));
        Host.Click(Find(manager.pauseMenu, "SubMenu2Button"));
        Assert.Equal(0, GameObject.Find("SubMenu1").GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1, GameObject.Find("SubMenu2").GetComponent<CanvasGroup>().alpha);
        Host.Click(Find(manager.pauseMenu, "QuitGame"));
        Assert.Equal(1, manager.confirmdestroyMenu.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0, pause.alpha);
        Assert.False(Host.QuitRequested);
        Host.Click(Find(manager.confirmdestroyMenu, "ActuallyQuitGame"));
        Assert.True(Host.QuitRequested);
        // Pressing P while the quit confirmation is showing leaves the cursor locked again.
        Tap(KeyCode.P);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Empty(Host.Exceptions);
    }
}
