using System.Linq;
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
    public const string Logo = "Logo", GamepadScreen = "GamepadScreen", Title = "TitleScreen", Level = "LevelGenerationTest", Win = "WinScreen", Match = "Match";

    public static void Define()
    {
        Host.DefineScene(Logo, BuildLogo);
        Host.DefineScene(GamepadScreen, () => Switch("GamepadCanvas", null));
        Host.DefineScene(Title, BuildTitle);
        Host.DefineScene(Level, BuildLevel);
        Host.DefineScene(Win, () => Switch("WinCanvas", "You won!"));
        Host.DefineScene(Match, BuildMatch);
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
        Buttons(canvas, menu.StartButton, menu.HowToPlayButton, menu.OptionsButton, menu.CreditsScreen, menu.QuitButton);
    }

    /// <summary>
    /// Buttons under a canvas or menu, one below another, each named for the method it calls (a
    /// button that shows a menu for the menu: SubMenu1Button).
    /// </summary>
    static void Buttons(GameObject parent, params UnityAction[] actions)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            GameObject button = new GameObject(actions[i].Target is MenuFunctionality shown ? shown.name + "Button" : actions[i].Method.Name, typeof(NewButton));
            button.transform.SetParent(parent.transform);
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

    /// <summary>
    /// The capture-point match: World's GameManager, the spawns, capture points and surge parts that
    /// register with it, three players (the first is found by PauseGameManager) and the older menus.
    /// </summary>
    static void BuildMatch()
    {
        new GameObject("CommandStarter", typeof(CommandStarter));
        GameManager manager = new GameObject("World").AddComponent<GameManager>();
        Host.Set(manager, "EpicMomentObj", Resources.Load<GameObject>("Match/EpicMoment"));
        // One lane along z: the sides' spawns at -10, the AI's fake spawns at 4, capture points at 10 and
        // -20, so that a walk forward or back brings one side's players onto a point and not the other's.
        foreach (var (side, x) in new[] { (Sides.Illuminati, -1.5f), (Sides.Good, 1.5f), (Sides.Any, 0f) })
            Host.Set(Place(new GameObject("Spawn" + side), x, -10).AddComponent<SpawnPointLogic>(), "side_", side);
        Place(new GameObject("FakeSpawnA", typeof(FakeSpawnPointLogic)), -1.5f, 4);
        Place(new GameObject("FakeSpawnB", typeof(FakeSpawnPointLogic)), 1.5f, 4);
        foreach (float z in new[] { 10f, -20f })
        {
            GameObject point = Place(new GameObject("CapturePoint", typeof(CaptureSFXHandler), typeof(CapturePointLogic)), 0, z);
            BoxCollider area = point.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.size = new Vector3(6, 2, 4);
            new GameObject("Capturing", typeof(ParticleSystem)).transform.SetParent(point.transform, false);
            new GameObject("Captured", typeof(ParticleSystem)).transform.SetParent(point.transform, false);
            new GameObject("Glow", typeof(Light)).transform.SetParent(point.transform, false);
        }
        // The lane's ground: a player on a spawn (at y 0, its middle) stands on it.
        GameObject ground = new GameObject("Ground", typeof(BoxCollider));
        ground.transform.position = new Vector3(0, -1.5f, -5);
        ground.transform.localScale = new Vector3(30, 1, 50);
        manager.LightList.Add(new GameObject("Sun", typeof(Light)).GetComponent<Light>());
        PrefabSurgeSpawner spawner = Place(new GameObject("SurgeSpawner"), -4, 0).AddComponent<PrefabSurgeSpawner>();
        Host.Set(spawner, "Prefab", Resources.Load<GameObject>("Match/SurgeAI"));
        manager.PrefabSurgeSpawners.Add(spawner);
        // Guns before the sides' spawns, as a hallway's chest holds them.
        foreach (float x in new[] { -1.5f, 0f, 1.5f })
            Place(new GameObject("Gun", typeof(WeaponGenerator)), x, -8.5f);
        new GameObject("Dropoff", typeof(DropoffPoint));
        new GameObject("waypointLocation_red", typeof(MeshRenderer), typeof(WaypointLogic));
        new GameObject("Banner", typeof(GameOverEffects));
        GameObject spectator = Place(new GameObject("Spectator", typeof(SpectatorController)), 10, 0);
        spectator.GetComponent<SpectatorController>().ControllerNumber = 1;
        GameObject cam = new GameObject("SpectatorCam", typeof(Camera), typeof(SpectatorCamController));
        cam.transform.SetParent(spectator.transform);
        cam.transform.localPosition = new Vector3(0, 0, -4);
        foreach (string name in new[] { "PlayerController", "PlayerController (1)", "PlayerController (2)" })
            Object.Instantiate(Resources.Load<GameObject>("Players/Player")).name = name;

        MenuSystem system = new GameObject("MenuSystem").AddComponent<MenuSystem>();
        Menu("ChooseNameScreen_Canvas", system.gameObject, "Menu_Primary");
        UnityAction[] shows = new UnityAction[6];
        for (int i = 1; i <= 6; i++)
        {
            GameObject submenu = Menu("SubMenu" + i, system.gameObject, "Menu_Secondary");
            Host.Set(system, "SubMenu" + i, submenu);
            shows[i - 1] = submenu.GetComponent<MenuFunctionality>().Show;
        }
        GameObject pauseMenus = new GameObject("Menus", typeof(PauseMenuScript));
        PauseGameManager pause = new GameObject("PauseGameManager").AddComponent<PauseGameManager>();
        pause.pauseMenu = Menu("PauseMenu", pauseMenus, "Menu_Secondary");
        pause.confirmdestroyMenu = Menu("ConfirmMenu", pauseMenus, "Menu_Secondary");
        // The pause menu: resume, quit (asks first), full screen, then a button for each submenu.
        Buttons(pause.pauseMenu, new UnityAction[] { pause.ClosePauseMenu, pause.QuitGame, pause.ToggleFullscreen }.Concat(shows).ToArray());
        Buttons(pause.confirmdestroyMenu, pause.ActuallyQuitGame);
    }

    static GameObject Place(GameObject go, float x, float z)
    {
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    /// <summary>A menu of the older menu system: a CanvasGroup that MenuFunctionality shows and hides.</summary>
    static GameObject Menu(string name, GameObject system, string tag)
    {
        GameObject menu = new GameObject(name, typeof(CanvasGroup), typeof(MenuFunctionality)) { tag = tag };
        menu.GetComponent<MenuFunctionality>().MenuSystem = system;
        return menu;
    }
}
