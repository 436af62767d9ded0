/*
 * Drives the title menus, join screen, startup screens and gamepad wrappers through a simulated
 * keyboard and XInput pads. Pad writes one pad's whole state, so any button not named is up and
 * the pad is connected unless told otherwise; PadTap holds such a state for one step and then
 * returns pad 0 to neutral for another, giving exactly one press edge and one release edge. Shown
 * checks a Graphic's enabled flag, the way these menus hide their parts, rather than whether its
 * object is active. The ReadyStates members are imported statically so ready states read bare.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;
using static StartMenuLogic.ReadyStates;

public class MenuTests : GameTest
{
    static void OpenTitle()
    {
        Host.Open(Scenes.Title);
        Host.Step();
    }

    /// <summary>
    /// Release follows a step, so the key is down for exactly one frame, and the second step lets
    /// the release be seen.
    /// </summary>
    internal static void Tap(KeyCode key) { Host.Press(key); Host.Step(); Host.Release(key); Host.Step(); }

    /// <summary>Sets pad i as the player holds it (connected unless told otherwise).</summary>
    internal static void Pad(int i, bool a = false, bool b = false, bool start = false, float trigger = 0, float x = 0, float y = 0, bool connected = true)
    {
        var s = new GamePadState { IsConnected = connected };
        s.Buttons.A = (ButtonState)(a ? 1 : 0); s.Buttons.B = (ButtonState)(b ? 1 : 0); s.Buttons.Start = (ButtonState)(start ? 1 : 0);
        s.Triggers.Left = trigger;
        s.ThumbSticks.Left = new GamePadThumbSticks.StickValue(x, y);
        // Each call replaces the whole state of pad i; nothing from an earlier call carries over.
        GamePad.SetState((PlayerIndex)i, s);
    }

    /// <summary>Pads plugged in when the game starts.</summary>
    internal static void PadsAtStart(params int[] pads)
    {
        // Each listed pad is plugged in with nothing pressed.
        foreach (int i in pads) Pad(i);
        ReadPads();
    }

    /// <summary>Presses (then releases) pad 0's buttons or flicks its stick, a frame each.</summary>
    static void PadTap(bool a = false, bool b = false, bool start = false, float y = 0)
    {
        Pad(0, a, b, start, y: y); Host.Step(); Pad(0); Host.Step();
    }

    /// <summary>
    /// Throws if the path is missing; a disabled Graphic counts as hidden even while its object is
    /// active.
    /// </summary>
    static bool Shown(GameObject root, string path) { return root.transform.Find(path).GetComponent<Graphic>().enabled; }

    [Fact]
    public void TitleJoinsKeyboardPlayerCountsDownAndLoadsLevel()
    {
        OpenTitle();
        Host.Click(GameObject.Find("StartButton"));
        Host.Step();
        GameObject join = GameObject.Find("StartGameCanvas(Clone)");
        // Opening the join screen with the mouse shows the keyboard join prompt and turns the
        // title's ButtonGroup off.
        Assert.True(Shown(join, "Join Button/JoinText Keyboard"));
        Assert.True(Shown(join, "Join Button (1)/NotConnected"));
        Assert.False(GameObject.Find("StartCanvas").GetComponent<ButtonGroup>().enabled);

        // The first Space readies slot 0 and places its model; the second starts the countdown.
        Tap(KeyCode.Space);
        Assert.Equal(Ready, StartMenuLogic.ReadyArray[0]);
        Assert.True(Shown(join, "Join Button/ReadyText"));
        Assert.NotNull(join.transform.Find("Join Button/ReadyModel(Clone)"));
        Assert.True(Shown(join, "PressToStart Keyboard"));

        Tap(KeyCode.Space);
        Host.RunSeconds(1);
        // The countdown starts at 5, so one second in it shows 4 while the curtain fades in.
        Assert.Equal("4", join.transform.Find("CountdownNumber").GetComponent<Text>().text);
        Assert.True(join.transform.Find("Curtain").GetComponent<Image>().color.a > 0.2f);
        Assert.True(Shown(join, "PressToCancel Keyboard"));
        Host.RunSeconds(4.1f);
        // About 5 s after starting the level loads; the ready array carries over with only the
        // keyboard slot ready, and one player and one Daemon object exist.
        Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { Ready, NotConnected, NotConnected, NotConnected }, StartMenuLogic.ReadyArray);
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "enterHall");
        Host.Step();
        Assert.Single(GameObject.FindGameObjectsWithTag("Daemon"));
        Assert.Single(PlayerManager.PlayerList);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GamepadWrappersReadEdgesFlicksDeadZoneAndClaims()
    {
        PadsAtStart(0, 1);
        new GameObject("Daemons", typeof(ControllerDaemon));
        GamePadWrapper pad = ControllerWrapper.GamePads[0];
        var changes = new System.Collections.Generic.List<int>();
        foreach (GamePadWrapper p in ControllerWrapper.GamePads) { p.OnDisconnect += changes.Add; p.OnConnect += changes.Add; }
        Host.Step();
        var seen = new System.Collections.Generic.List<string>();
        // Held, held, released, released: the button and the trigger go Pressed, Down, Released,
        // Up.
        foreach (bool held in new[] { true, true, false, false })
        {
            // A trigger at 0.9 counts as pressed and 0.89 does not; a stick at -0.7 flicks down on
            // the first held frame only, and 0.002 falls in the dead zone and reads as zero.
            Pad(0, a: held, trigger: held ? 0.9f : 0.89f, y: held ? -0.7f : 0.002f);
            Host.Step();
            seen.Add(pad.Buttons.A + " " + pad.Buttons.LeftTrigger + " " + pad.Sticks.LeftStickFlick);
        }
        Assert.Equal(new[] { "Pressed Pressed FlickedDown", "Down Down Untriggered", "Released Released Untriggered", "Up Up Untriggered" }, seen);
        Assert.Equal(Vector2.zero, pad.Sticks.LeftStick);
        Pad(0, x: 0.5f);
        Host.Step();
        // 0.5 reads as 0.4985, so the stick value is rescaled rather than passed through.
        Assert.Equal(0.4985f, pad.Sticks.LeftStick.x, 3);

        // Each call claims and returns the next free connected pad: 0, then 1, then null.
        Assert.Same(pad, ControllerWrapper.GetFirstAvailableGamePad());
        Assert.Same(ControllerWrapper.GamePads[1], ControllerWrapper.GetFirstAvailableGamePad());
        Assert.Null(ControllerWrapper.GetFirstAvailableGamePad());
        Assert.Null(ControllerWrapper.RequestAvailableGamePad(1));
        // Releasing pad 0 makes it the pad the next request returns.
        pad.Release();
        Assert.Same(pad, ControllerWrapper.RequestAvailableGamePad(1));
        // Pad 1 leaves and pad 2 arrives late: each fires once, and the late pad can be claimed.
        Pad(1, connected: false);
        Pad(2);
        Host.Run(2);
        Assert.Equal(2, ControllerWrapper.NumActiveGamepads());
        // The events carry the pad index: 1 for the disconnect, then 2 for the connect.
        Assert.Equal(new[] { 1, 2 }, changes);
        Assert.Same(ControllerWrapper.GamePads[2], ControllerWrapper.RequestAvailableGamePad(3));
    }

    [Fact]
    public void ButtonGroupMovesByFlickAndHoverAndClicksWithA()
    {
        PadsAtStart(0);
        OpenTitle();
        ButtonGroup group = GameObject.Find("StartCanvas").GetComponent<ButtonGroup>();
        Assert.Equal(new[] { "StartButton", "HowToPlayButton", "OptionsButton", "CreditsScreen", "QuitButton" }, group.Buttons.Select(b => b.name));
        // Flicking up from the first button wraps to the last; the selected button is scaled to
        // 1.5 while the rest stay at 1.
        PadTap(y: 0.7f);
        Assert.Equal("QuitButton", group.CurrButton.name);
        Assert.Equal(1.5f, group.CurrButton.transform.localScale.x, 3);
        Assert.Equal(1f, group.Buttons[0].transform.localScale.x, 3);
        // Two downward flicks from QuitButton wrap to StartButton and on to HowToPlayButton.
        PadTap(y: -0.7f);
        PadTap(y: -0.7f);
        Assert.Equal("HowToPlayButton", group.CurrButton.name);
        // Hovering with the mouse moves the selection to that button's index.
        Host.Hover(GameObject.Find("CreditsScreen"));
        Assert.Equal(3, group.CurrIndex);

        // A opens the credits and disables the title buttons; A again closes them, and Unity's
        // bool conversion reports the destroyed canvas as false.
        PadTap(a: true);
        GameObject credits = GameObject.Find("CreditsCanvasStart(Clone)");
        Assert.False(group.Buttons[0].GetComponent<Button>().enabled);
        PadTap(a: true);
        Assert.False(credits);
        Assert.True(group.enabled && group.Buttons[0].GetComponent<Button>().enabled);
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "manuMove");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TitleScreensShowControlsSetOptionsAndQuit()
    {
        OpenTitle();
        Host.Click(GameObject.Find("HowToPlayButton"));
        // With no pad connected the how-to screen shows keyboard controls; once pad 0 is plugged
        // in it shows gamepad controls instead.
        Assert.True(Shown(GameObject.Find("HowToPlayCanvasStart(Clone)"), "Controls/Keyboard Input"));
        Host.Click(GameObject.Find("ResumeButton"));
        Host.Step();
        Pad(0);
        Host.Step();
        Host.Click(GameObject.Find("HowToPlayButton"));
        GameObject howTo = GameObject.Find("HowToPlayCanvasStart(Clone)");
        Assert.True(Shown(howTo, "Controls/Gamepad Input") && !Shown(howTo, "Controls/Keyboard Input"));
        Host.Click(GameObject.Find("ResumeButton"));
        Host.Step();

        Host.Click(GameObject.Find("OptionsButton"));
        Host.Step();
        PadTap(y: -0.7f);
        // Holding the stick left for ten frames brings music to between 70 and 90 while SFX stays
        // at 100.
        Pad(0, x: -1);
        Host.Run(10);
        Pad(0);
        Host.Step();
        float music = AkSoundEngine.RTPCValues["MUSSlider"];
        Assert.InRange(music, 70, 90);
        Assert.Equal(100, AkSoundEngine.RTPCValues["SFXSlider"]);
        Host.Click(GameObject.Find("FullScreen"));
        Host.Step();
        Assert.True(Screen.fullScreen && GameObject.Find("OptionsCanvasStart(Clone)/FullScreen/Toggle").GetComponent<Toggle>().isOn);
        Host.Click(GameObject.Find("ResumeButton"));
        Host.Step();
        Host.Click(GameObject.Find("OptionsButton"));
        Host.Step();
        // The music value is kept when the options screen is reopened.
        Assert.Equal(music, GameObject.Find("OptionsCanvasStart(Clone)/Music/Slider").GetComponent<Slider>().value);
        Host.Click(GameObject.Find("ResumeButton"));
        Host.Step();

        Host.Click(GameObject.Find("QuitButton"));
        Host.Click(GameObject.Find("NoButton"));
        Host.Step();
        // NoButton closes the prompt without quitting; YesButton requests the quit.
        Assert.False(Host.QuitRequested);
        Host.Click(GameObject.Find("QuitButton"));
        Host.Click(GameObject.Find("YesButton"));
        Assert.True(Host.QuitRequested);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void JoinScreenCancelsAndFollowsPadConnections()
    {
        PadsAtStart(0);
        OpenTitle();
        PadTap(a: true);
        GameObject join = GameObject.Find("StartGameCanvas(Clone)");
        // Joining from a pad shows the pad join text; two more A taps leave one ready model and
        // show the start prompt.
        Assert.True(Shown(join, "Join Button/JoinText") && !Shown(join, "Join Button/JoinText Keyboard"));
        Assert.True(Shown(join, "Join Button (1)/NotConnected"));
        PadTap(a: true);
        PadTap(a: true);
        Assert.Single(join.GetComponentsInChildren<Transform>(), t => t.name == "ReadyModel(Clone)");
        Assert.True(Shown(join, "PressToStart"));

        PadTap(start: true);
        Host.RunSeconds(1);
        // Start begins the countdown at 5; B cancels it, hiding its number, curtain and cancel
        // prompt, and starting again restarts from 5.
        Assert.Equal("4", join.transform.Find("CountdownNumber").GetComponent<Text>().text);
        Assert.True(Shown(join, "PressToCancel"));
        PadTap(b: true);
        Assert.False(Shown(join, "CountdownNumber") || Shown(join, "Curtain") || Shown(join, "PressToCancel"));
        Assert.True(Shown(join, "PressToStart"));
        PadTap(start: true);
        Assert.Equal("5", join.transform.Find("CountdownNumber").GetComponent<Text>().text);
        PadTap(b: true);

        Pad(1);
        Host.Step();
        // A newly connected pad 1 becomes NotReady and shows its join text.
        Assert.Equal(NotReady, StartMenuLogic.ReadyArray[1]);
        Assert.True(Shown(join, "Join Button (1)/JoinText") && !Shown(join, "Join Button (1)/NotConnected"));
        Pad(0, connected: false);
        // Disconnecting a ready pad resets its slot to NotConnected, removes its model and hides
        // the start prompt.
        Host.Run(2);
        Assert.Equal(NotConnected, StartMenuLogic.ReadyArray[0]);
        Assert.True(Shown(join, "Join Button/NotConnected") && !Shown(join, "Join Button/ReadyText"));
        Assert.Null(join.transform.Find("Join Button/ReadyModel(Clone)"));
        Assert.False(Shown(join, "PressToStart"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StartupScreensMoveOnByTimeOrInput()
    {
        // The player starts at build index 0; the logo's daemons read the pads, so a pad's A skips it.
        SceneManager.LoadScene(0);
        Host.Step();
        Assert.Equal(Scenes.Logo, SceneManager.GetActiveScene().name);
        Host.RunSeconds(3.1f);
        // The logo moves on to the gamepad screen by itself within 3.1 s.
        Assert.Equal(Scenes.GamepadScreen, SceneManager.GetActiveScene().name);
        PadsAtStart(0);
        Host.Open(Scenes.Logo);
        Host.Step();
        PadTap(a: true);
        Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);

        // Input opens after a second; then a pad's A (any key or pad button) fades on to the title.
        Host.Open(Scenes.GamepadScreen);
        Tap(KeyCode.A);
        Host.RunSeconds(1);
        PadTap(a: true);
        // The fade takes about 3 s: the screen is still up right after the pad's A, the curtain is
        // near half 1.5 s later, and the title is loaded by 3.1 s.
        Assert.Equal(Scenes.GamepadScreen, SceneManager.GetActiveScene().name);
        Host.RunSeconds(1.5f);
        Assert.InRange(GameObject.Find("Curtain").GetComponent<Image>().color.a, 0.4f, 0.6f);
        Host.RunSeconds(1.6f);
        Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);

        // The level with no player alive fades to game over, then loads the title.
        Host.Open(Scenes.Level);
        Host.RunSeconds(4.1f);
        // After 4.1 s the overlay and its text are near opaque while the level is still loaded;
        // the title follows within 3 s more.
        Assert.True(GameObject.Find("GameOver").GetComponent<Image>().color.a > 0.95f && GameObject.Find("GameOverText").GetComponent<Text>().color.a > 0.95f);
        Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
        Host.RunSeconds(3);
        Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MenusShowThroughTheirCanvasGroupAndHideTheOneBefore()
    {
        Host.Open(Scenes.Match);
        Host.Step();
        var subs = new[] { "SubMenu1", "SubMenu2" }.Select(n => GameObject.Find(n).GetComponent<MenuFunctionality>()).ToArray();
        // The name screen starts hidden through its CanvasGroup's alpha of 0.
        Assert.Equal(0, GameObject.Find("ChooseNameScreen_Canvas").GetComponent<CanvasGroup>().alpha);
        // Show makes a menu visible, interactable and raycast-blocking, and hides the menu shown
        // before it.
        subs[0].Show();
        CanvasGroup first = subs[0].GetComponent<CanvasGroup>(), second = subs[1].GetComponent<CanvasGroup>();
        Assert.True(first.alpha == 1 && first.interactable && first.blocksRaycasts);
        subs[1].Show();
        Assert.True(first.alpha == 0 && !first.interactable && second.alpha == 1);
        // With CloseOnSecondClick set, showing a menu that is already shown hides it.
        subs[1].CloseOnSecondClick = true;
        subs[1].Show();
        Assert.Equal(0, second.alpha);
        Assert.Empty(Host.Exceptions);
    }
}
