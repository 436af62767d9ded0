using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The capture-point match: World's GameManager in a match scene built as its scene file would hold it.
/// </summary>
public class MatchTests : GameTest
{
    GameManager Manager;
    readonly List<Sides> Winners = new List<Sides>();

    public MatchTests()
    {
        Host.DefineScene("Match", BuildMatch);
        Open();
    }

    static void BuildMatch()
    {
        new GameObject("CommandStarter", typeof(CommandStarter));
        GameManager manager = new GameObject("World").AddComponent<GameManager>();
        Host.Set(manager, "EpicMomentObj", Resources.Load<GameObject>("Match/EpicMoment"));
        foreach (Sides side in new[] { Sides.Illuminati, Sides.Good, Sides.Any })
            Host.Set(new GameObject("Spawn" + side).AddComponent<SpawnPointLogic>(), "side_", side);
        new GameObject("FakeSpawnA", typeof(FakeSpawnPointLogic));
        new GameObject("FakeSpawnB", typeof(FakeSpawnPointLogic));
        for (int i = 0; i < 2; i++)
        {
            GameObject point = new GameObject("CapturePoint", typeof(CaptureSFXHandler));
            new GameObject("Capturing", typeof(ParticleSystem)).transform.SetParent(point.transform);
            new GameObject("Captured", typeof(ParticleSystem)).transform.SetParent(point.transform);
            new GameObject("Glow", typeof(Light)).transform.SetParent(point.transform);
            manager.CapturePoints.Add(point);
        }
        manager.LightList.Add(new GameObject("Sun", typeof(Light)).GetComponent<Light>());
        PrefabSurgeSpawner spawner = new GameObject("SurgeSpawner").AddComponent<PrefabSurgeSpawner>();
        Host.Set(spawner, "Prefab", Resources.Load<GameObject>("Match/SurgeAI"));
        manager.PrefabSurgeSpawners.Add(spawner);
        new GameObject("Dropoff", typeof(DropoffPoint));
        new GameObject("waypointLocation_red", typeof(MeshRenderer), typeof(WaypointLogic));
        new GameObject("Banner", typeof(GameOverEffects));
        Object.Instantiate(Resources.Load<GameObject>("Match/SurgeAI")).name = "Bot";
        GameObject spectator = new GameObject("Spectator", typeof(SpectatorController));
        spectator.GetComponent<SpectatorController>().ControllerNumber = 1;
        spectator.transform.position = new Vector3(10, 0, 0);
        GameObject cam = new GameObject("SpectatorCam", typeof(Camera), typeof(SpectatorCamController));
        cam.transform.SetParent(spectator.transform);
        cam.transform.localPosition = new Vector3(0, 0, -4);
    }

    void Open()
    {
        Host.Open("Match");
        Manager = GameObject.Find("World").GetComponent<GameManager>();
        Manager.GameOver += Winners.Add;
        Host.Step();
    }

    void Send(string message, object who)
    {
        Manager.SendMessage(message, who);
    }

    /// <summary>
    /// A participant joins the match: players come from the player prefab, the AI is the scene's Bot.
    /// </summary>
    void Join(string name, Sides side)
    {
        GameObject who = GameObject.Find(name) ?? Object.Instantiate(Resources.Load<GameObject>("Players/Player"));
        who.name = name;
        who.GetComponent<Faction>().Side = side;
        Send("OnPlayerCreated", who);
    }

    void Kill(string name, string killer)
    {
        GameObject.Find(name).SendMessage("OnDamage", new DamageInfo(999999f, GameObject.Find(killer)));
        Host.Step();
    }

    /// <summary>Types a line into the in-game console, opening it first when it is shut.</summary>
    static void Console(string line)
    {
        if (!CommandPrompt.PromptOpen)
        {
            Host.Press(KeyCode.BackQuote);
            Host.Step();
            Host.Release(KeyCode.BackQuote);
        }
        Host.Type(line);
        Host.Submit();
        Host.Step();
    }

    Light Sun { get { return GameObject.Find("Sun").GetComponent<Light>(); } }

    [Fact]
    public void MatchRunsFromCountdownToAWinByKillsWithASurgeBetween()
    {
        bool started = false;
        Manager.GameStarting += () => started = true;
        Host.RunSeconds(1.8f);
        Assert.False(started);
        Host.RunSeconds(0.3f);
        Assert.True(started);
        Assert.Equal(GameState.Playing, Manager.CurrState);

        // Participants are dealt the AI side first, then Illuminati and Good in turn.
        byte[] counts = new byte[4];
        foreach (string name in new[] { "Bot", "Anna", "Bob" })
            Join(name, Faction.GetOpenFaction(ref counts));
        Assert.Equal(Sides.Illuminati, GameObject.Find("Anna").GetComponent<Faction>().Side);
        Assert.Equal(Sides.Good, GameObject.Find("Bob").GetComponent<Faction>().Side);

        Kill("Bot", "Anna");
        Assert.False(Sun.enabled);
        Assert.NotNull(GameObject.Find("EpicMoment(Clone)"));
        Kill("SurgeAI0", "Anna");
        Assert.Empty(Winners);
        Kill("SurgeAI1", "Bob");

        Assert.Equal(new[] { Sides.Illuminati }, Winners);
        Assert.Empty(Blackboard.WaypointLists);
        Assert.Null(GameObject.Find("Banner"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SpawnsGoToTheirSideOrAnyUntilASurgeFreesThem()
    {
        SpawnPoint first = Manager.GetRandomSpawn(Sides.Illuminati), second = Manager.GetRandomSpawn(Sides.Illuminati);
        Assert.Equal(new[] { "SpawnAny", "SpawnIlluminati" }, new[] { first.gameObject.name, second.gameObject.name }.OrderBy(n => n));
        Assert.Null(Manager.GetRandomSpawn(Sides.Illuminati));
        Assert.Contains("No spawns for side Illuminati", Host.Logs);
        Assert.Equal("SpawnGood", Manager.GetRandomSpawn(Sides.Good).gameObject.name);
        Assert.Null(Manager.GetRandomSpawn(Sides.Good));

        Console("powersurge");
        Assert.False(first.Occupied || second.Occupied);

        FakeSpawnPoint a = Manager.GetRandomFakeSpawn(), b = Manager.GetRandomFakeSpawn();
        Assert.NotSame(a.gameObject, b.gameObject);
        Assert.True(a.gameObject.GetComponent<FakeSpawnPointLogic>().Occupied);
    }

    [Fact]
    public void RostersFollowJoinsSideChangesAndLeaves()
    {
        List<GameObject> joined = new List<GameObject>(), left = new List<GameObject>();
        Manager.PlayerJoined += joined.Add;
        Manager.PlayerLeft += left.Add;
        Join("Anna", Sides.Illuminati);
        Join("Bob", Sides.Good);
        Join("Cy", Sides.Spectator);
        Join("Bot", Sides.AI);
        Assert.Equal(4, joined.Count);
        Console("teams");
        Assert.Equal(new[] { "Illuminati : Anna", "Good Guys : Bob", "Spectators : Cy" }, Host.Logs.Skip(Host.Logs.Count - 3));

        GameObject bob = GameObject.Find("Bob");
        bob.GetComponent<Faction>().Side = Sides.Illuminati;
        Send("OnChangedSides", bob);
        Send("OnPlayerLeft", GameObject.Find("Anna"));
        Console("teams");
        Assert.Equal(new[] { "Illuminati : Bob", "Good Guys : ", "Spectators : Cy" }, Host.Logs.Skip(Host.Logs.Count - 3));
        Assert.Equal(new[] { "Anna" }, left.Select(p => p.name));
    }

    [Fact]
    public void CapturingEveryPointWinsForTheAIOnceAfterSurgesThatTintTheLights()
    {
        Manager.PowerSurgeHelper();
        Open();
        Assert.Equal(new[] { "CapturePoint0", "CapturePoint1" }, Manager.CapturePoints.Select(p => p.name));
        Assert.NotNull(GameObject.Find("Dropoff0"));

        GameObject point = Manager.CapturePoints[0];
        ParticleSystem capturing = point.transform.GetChild(0).GetComponent<ParticleSystem>();
        ParticleSystem captured = point.transform.GetChild(1).GetComponent<ParticleSystem>();
        Assert.False(capturing.enableEmission || captured.enableEmission);
        point.SendMessage("OnSteppedOn");
        Assert.True(capturing.enableEmission);
        point.SendMessage("OnCapture");
        Assert.False(capturing.enableEmission);
        Assert.True(captured.enableEmission);

        int captures = 0;
        Manager.PointCaptured += () => captures++;
        Send("OnCapture", point);
        Assert.Equal(1, captures);
        Assert.False(Sun.enabled);
        Assert.NotNull(GameObject.Find("SurgeAI0"));
        Manager.ShutDownLights(false);
        Assert.True(Sun.enabled);
        Assert.Equal(new Color(.5f, .5f, 1, 1), Sun.color);
        Assert.Equal(new Color(.25f, .25f, .75f, 1), RenderSettings.fogColor);

        Send("OnCapture", Manager.CapturePoints[1]);
        Console("win Illuminati");
        Assert.Equal(1, captures);
        Assert.Equal(new[] { Sides.AI }, Winners);
    }

    [Fact]
    public void AfterFiveHundredSecondsNobodyWins()
    {
        Host.RunSeconds(498, 1f);
        Assert.Empty(Winners);
        Host.RunSeconds(5, 1f);
        Assert.Equal(new[] { Sides.Nobody }, Winners);
    }

    [Fact]
    public void SpectatorMovesByItsAxesWithTheCameraBehindPulledInByWalls()
    {
        Transform spectator = GameObject.Find("Spectator").transform, cam = spectator.GetChild(0);
        Host.SetAxis("Horizontal1", 1);
        Host.Step();
        Host.SetAxis("Horizontal1", 0);
        Assert.Equal(new Vector3(11, 0, 0), spectator.position);
        Host.RunSeconds(10);
        Assert.InRange(Vector3.Distance(new Vector3(11, 0, -5), cam.position), 0, .01f);

        GameObject wall = new GameObject("Wall", typeof(BoxCollider));
        wall.transform.position = new Vector3(10, 0, -3);
        wall.GetComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        Host.RunSeconds(10);
        Assert.InRange(Vector3.Distance(new Vector3(11, 0, -2), cam.position), 0, .01f);
    }
}
