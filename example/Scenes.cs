using UnityEngine;

/// <summary>
/// The level scene's root objects as its scene file holds them. Scene files are not written: this host
/// builds the objects when the scene loads (the tests link this file too).
/// </summary>
public static class Scenes
{
    public const string Level = "LevelGenerationTest";

    public static void Define()
    {
        Host.DefineScene(Level, BuildLevel);
    }

    static void BuildLevel()
    {
        GameObject daemons = new GameObject("Daemons", typeof(AudioSource), typeof(ControllerDaemon), typeof(PauseDaemon), typeof(Permanent), typeof(Omnipresent));
        daemons.tag = "Daemon";
        new GameObject("CommandStarter", typeof(CommandStarter));
        GameObject gameManager = new GameObject("GameManager", typeof(GameInfoManager), typeof(PlayerManager));
        GameObject levelManager = new GameObject("LevelManager");
        gameManager.GetComponent<GameInfoManager>().LevelManager = levelManager;
        levelManager.AddComponent<ManageLevel>().MaximumRooms = 5;
        GenerateLevel generator = levelManager.AddComponent<GenerateLevel>();
        Host.Set(generator, "StartingRoom", Resources.Load<GameObject>("Levels/StartingRoom"));
        Host.Set(generator, "BossRoom", Resources.Load<GameObject>("Levels/BossRoom"));
    }
}
