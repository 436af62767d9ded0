using RAIN.Navigation.NavMesh;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Every scene's root objects as its scene file holds them. Scene files are not written: this host
/// builds the objects when the scene loads (the tests link this file too).
/// </summary>
public static class Scenes
{
    public const string Logo = "Logo", GamepadScreen = "GamepadScreen", Title = "TitleScreen", Level = "LevelGenerationTest", Win = "WinScreen";

    public static void Define()
    {
        Host.DefineScene(Logo, BuildLogo);
        Host.DefineScene(GamepadScreen, () => Switch("GamepadCanvas", null));
        Host.DefineScene(Title, BuildTitle);
        Host.DefineScene(Level, BuildLevel);
        Host.DefineScene(Win, () => Switch("WinCanvas", "You won!"));
    }

    static void Daemons()
    {
        GameObject daemons = new GameObject("Daemons", typeof(AudioSource), typeof(ControllerDaemon), typeof(PauseDaemon), typeof(Permanent), typeof(Omnipresent));
        daemons.tag = "Daemon";
    }

    static void BuildLogo()
    {
        Daemons();
        new GameObject("Logo", typeof(LogoLogic));
    }

    /// <summary>A screen with a text (if any) and the curtain its SwitchLevels fades in before it loads the title.</summary>
    static void Switch(string name, string text)
    {
        GameObject canvas = new GameObject(name, typeof(Canvas));
        if (text != null)
        {
            new GameObject("Text", typeof(Text)).transform.SetParent(canvas.transform);
            canvas.GetComponentInChildren<Text>().text = text;
        }
        GameObject curtain = new GameObject("Curtain", typeof(Image));
        curtain.transform.SetParent(canvas.transform);
        curtain.GetComponent<Image>().color = Color.clear;
        SwitchLevels switcher = canvas.AddComponent<SwitchLevels>();
        Host.Set(switcher, "Curtain", curtain.GetComponent<Image>());
        Host.Set(switcher, "SceneName", Title);
    }

    static void BuildTitle()
    {
        Daemons();
        new GameObject("Menu Camera", typeof(Camera));
        GameObject canvas = new GameObject("StartCanvas", typeof(Canvas), typeof(StartMenuLogic));
        StartMenuLogic menu = canvas.GetComponent<StartMenuLogic>();
        menu.ReadyModel = new GameObject("ReadyModel");
        canvas.GetComponent<ButtonGroup>().ChangesSize = true;
        UnityAction[] actions = { menu.StartButton, menu.HowToPlayButton, menu.OptionsButton, menu.CreditsScreen, menu.QuitButton };
        for (int i = 0; i < actions.Length; i++)
        {
            GameObject button = new GameObject(actions[i].Method.Name, typeof(NewButton));
            button.transform.SetParent(canvas.transform);
            button.transform.localPosition = new Vector3(0, -40 * i, 0);
            button.GetComponent<Button>().onClick.AddListener(actions[i]);
        }
    }

    static void BuildLevel()
    {
        Daemons();
        new GameObject("CommandStarter", typeof(CommandStarter));
        GameObject gameManager = new GameObject("GameManager", typeof(GameInfoManager), typeof(PlayerManager));
        GameObject levelManager = new GameObject("LevelManager");
        gameManager.GetComponent<GameInfoManager>().LevelManager = levelManager;
        levelManager.AddComponent<ManageLevel>().MaximumRooms = 5;
        GenerateLevel generator = levelManager.AddComponent<GenerateLevel>();
        Host.Set(generator, "StartingRoom", Resources.Load<GameObject>("Levels/StartingRoom"));
        Host.Set(generator, "BossRoom", Resources.Load<GameObject>("Levels/BossRoom"));
        new GameObject("Navmesh", typeof(NavMeshRig), typeof(RuntimeNavmeshGeneration));

        // The game-over screen: it fades in once no player is alive, then loads the title.
        GameObject canvas = new GameObject("GameOverCanvas", typeof(Canvas));
        GameObject gameOver = new GameObject("GameOver", typeof(Image)), text = new GameObject("GameOverText", typeof(Text));
        gameOver.transform.SetParent(canvas.transform);
        text.transform.SetParent(canvas.transform);
        gameOver.GetComponent<Image>().color = Color.clear;
        text.GetComponent<Text>().text = "GAME OVER";
        text.GetComponent<Text>().color = new Color(1, 1, 1, 0);
        SwitchLevels switcher = canvas.AddComponent<SwitchLevels>();
        Host.Set(switcher, "GameOver", gameOver.GetComponent<Image>());
        Host.Set(switcher, "GameOverT", text.GetComponent<Text>());
        Host.Set(switcher, "SceneName", Title);
        Host.Set(switcher, "PlayersFocus", true);
    }
}
