/*
 * Plays the capture-point match scene. xUnit builds a fresh instance for each test, so the
 * constructor reopens the scene and Winners and Joined start empty; GameOver and PlayerJoined then
 * fill them for the assertions. SpawnOf, Kill and Console act on players and the in-game console
 * by object name. The tests follow the countdown, the kill and capture wins, spawn assignment,
 * team rosters, the time limit and the spectator camera.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The capture-point match: World's GameManager in the example's match scene, with its three players.
/// </summary>
public class MatchTests : GameTest
{
    // The scene's players as they join: dealt the AI side first, then Illuminati and Good.
    const string AI = "PlayerController", Illuminati = "PlayerController (1)", Good = "PlayerController (2)";
    GameManager Manager;
    readonly List<Sides> Winners = new List<Sides>();
    readonly List<GameObject> Joined = new List<GameObject>();

    public MatchTests()
    {
        Open();
    }

    void Open()
    {
        Host.Open(Scenes.Match);
        Manager = GameObject.Find("World").GetComponent<GameManager>();
        // Both handlers are added before the first step, so events raised during it are recorded.
        Manager.GameOver += Winners.Add;
        Manager.PlayerJoined += Joined.Add;
        Host.Step();
    }

    /// <summary>The spawn point or fake spawn a player stands on.</summary>
    string SpawnOf(string player)
    {
        Vector3 at = GameObject.Find(player).transform.position;
        // Vector3 == compares within a small tolerance; Single throws unless exactly one real or
        // fake spawn stands at the player's position.
        return Manager.SpawnPoints.Select(s => s.gameObject).Concat(Manager.FakeSpawnPoints).Single(s => s.transform.position == at).name;
    }

    void Kill(string name, string killer)
    {
        // 999999 damage kills at any health; the killer travels in DamageInfo.
        GameObject.Find(name).SendMessage("OnDamage", new DamageInfo(999999f, GameObject.Find(killer)));
        Host.Step();
    }

    /// <summary>Types a line into the in-game console, opening it first when it is shut.</summary>
    static void Console(string line)
    {
        // The backquote is held for one step before release so the press is seen; an already open
        // console takes the line directly.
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
        // GameStarting fires between 1.8 s and 2.1 s, and sides are then dealt in join order.
        Host.RunSeconds(1.8f);
        Assert.False(started);
        Host.RunSeconds(0.3f);
        Assert.True(started);
        Assert.Equal(GameState.Playing, Manager.CurrState);
        Assert.Equal(new[] { Sides.AI, Sides.Illuminati, Sides.Good }, new[] { AI, Illuminati, Good }.Select(p => GameObject.Find(p).GetComponent<Faction>().Side));

        // The Illuminati takes the gun lying before it and shoots the AI's player dead.
        GameObject illuminati = GameObject.Find(Illuminati), ai = GameObject.Find(AI);
        // Single throws unless exactly one gun lies within 2 units of the Illuminati player.
        Gun gun = Object.FindObjectsOfType<Gun>().Single(g => Vector3.Distance(g.transform.position, illuminati.transform.position) < 2);
        illuminati.SendMessage("OnPickingUp", gun.gameObject);
        // The AI's player is put 3 units out and 0.6 below the gun's camera, in its line of fire.
        ai.transform.position = gun.OwnerCamera.transform.position + new Vector3(0, -0.6f, 3);
        // Shooting stops at the kill, or after 600 shots so a miss cannot loop forever.
        for (int i = 0; i < 600 && ai.GetComponent<Health>().CurrentHealth > 0; i++)
        {
            gun.Shoot();
            Host.Step();
        }
        Assert.Same(illuminati, ai.GetComponent<Health>().GetKilledBy());
        // The kill starts a surge: the Sun goes off and an EpicMoment copy appears.
        Assert.False(Sun.enabled);
        Assert.NotNull(GameObject.Find("EpicMoment(Clone)"));
        // Dead, it takes nothing by lying on a point.
        ai.transform.position = Manager.CapturePoints[0].transform.position;
        Host.RunSeconds(6);
        // Child 1 of a capture point holds its captured particles, still off after 6 s.
        Assert.False(Manager.CapturePoints[0].transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission);
        // The surge's AI can be aimed at: the reticle sees an enemy.
        illuminati.transform.LookAt(GameObject.Find("SurgeAI0").transform);
        Host.Step();
        // The reticle is found by its path under the player's HUD object.
        Assert.Equal(Color.red, GameObject.Find(Illuminati + "HUDnew/Reticle").GetComponent<Image>().color);
        // The console's wipe kills it with no killer: a surge that counts for no side.
        Console("wipe");
        Kill("SurgeAI1", Illuminati);
        Assert.Empty(Winners);
        Kill("SurgeAI2", Good);

        // With the last surge AI down, though Good made that kill, GameOver fires once, for
        // Illuminati; the waypoint lists are emptied and the banner is gone.
        Assert.Equal(new[] { Sides.Illuminati }, Winners);
        Assert.Empty(Blackboard.WaypointLists);
        Assert.Null(GameObject.Find("Banner"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PlayersSpawnOnTheirSideOrAnyUntilASurgeFreesTheSpawns()
    {
        // The AI side's player stands on a fake spawn marked occupied; the others take their
        // side's spawn or SpawnAny, leaving two real spawns occupied.
        Assert.Contains(SpawnOf(AI), new[] { "FakeSpawnA", "FakeSpawnB" });
        Assert.True(GameObject.Find(SpawnOf(AI)).GetComponent<FakeSpawnPointLogic>().Occupied);
        Assert.Contains(SpawnOf(Illuminati), new[] { "SpawnIlluminati", "SpawnAny" });
        Assert.Contains(SpawnOf(Good), new[] { "SpawnGood", "SpawnAny" });
        Assert.Equal(2, Manager.SpawnPoints.Count(s => s.Occupied));
        // One more Illuminati request uses up its spawns; the next returns null and logs the side.
        Manager.GetRandomSpawn(Sides.Illuminati);
        Assert.Null(Manager.GetRandomSpawn(Sides.Illuminati));
        Assert.Contains("No spawns for side Illuminati", Host.Logs);

        Console("powersurge");
        // The surge frees every real spawn, while the fake spawn the AI player holds is not handed
        // out again.
        Assert.DoesNotContain(Manager.SpawnPoints, s => s.Occupied);
        Assert.NotEqual(SpawnOf(AI), Manager.GetRandomFakeSpawn().gameObject.name);
    }

    [Fact]
    public void RostersFollowThePlayersJoinsSideChangesAndLeaves()
    {
        List<GameObject> left = new List<GameObject>();
        Manager.PlayerLeft += left.Add;
        Assert.Equal(new[] { AI, Illuminati, Good }, Joined.Select(p => p.name));
        Console("teams");
        // teams logs three lines, the last three in the log; the AI player is in none of them.
        Assert.Equal(new[] { "Illuminati : " + Illuminati, "Good Guys : " + Good, "Spectators : " }, Host.Logs.Skip(Host.Logs.Count - 3));

        GameObject good = GameObject.Find(Good);
        good.GetComponent<Faction>().Side = Sides.Illuminati;
        // The manager is told of the side change through OnChangedSides.
        Manager.SendMessage("OnChangedSides", good);
        // Destroy takes effect at the end of the frame, so the step comes before the roster and
        // PlayerLeft are checked.
        Object.Destroy(GameObject.Find(Illuminati));
        Host.Step();
        Console("teams");
        Assert.Equal(new[] { "Illuminati : " + Good, "Good Guys : ", "Spectators : " }, Host.Logs.Skip(Host.Logs.Count - 3));
        Assert.Equal(new[] { Illuminati }, left.Select(p => p.name));
    }

    [Fact]
    public void TheAIsPlayerCapturesEveryPointToWinOnceWhileOthersOnAPointTakeNothing()
    {
        // The helper runs on the first scene's manager before the scene is reopened; the reopened
        // match has two capture points and a dropoff.
        Manager.PowerSurgeHelper();
        Open();
        Assert.Equal(new[] { "CapturePoint0", "CapturePoint1" }, Manager.CapturePoints.Select(p => p.name));
        Assert.NotNull(GameObject.Find("Dropoff0"));
        Transform ai = GameObject.Find(AI).transform, point = Manager.CapturePoints[0].transform;
        // A point's children: 0 holds the capturing particles, 1 the captured ones, 2 its light.
        ParticleSystem capturing = point.GetChild(0).GetComponent<ParticleSystem>(), captured = point.GetChild(1).GetComponent<ParticleSystem>();
        Slider slider = GameObject.Find(AI + "HUDnew").transform.Find("ObjectiveIndicator").GetComponent<Slider>();

        // A Good player on the point for 6 s sets off the capturing effect but captures nothing.
        GameObject.Find(Good).transform.position = point.position;
        Host.RunSeconds(6);
        Assert.True(capturing.enableEmission);
        Assert.False(captured.enableEmission);
        ai.position = point.position;
        // After 2.5 s of the AI's player on the point the slider is near half, so a capture takes
        // about 5 s; at 5.1 s it is done.
        Host.RunSeconds(2.5f);
        Assert.True(slider.gameObject.activeSelf);
        Assert.InRange(slider.value, .4f, .6f);
        Host.RunSeconds(2.6f);
        Assert.True(captured.enableEmission && !capturing.enableEmission);
        // The capture turns the light blue and starts a surge with a single AI; 3 s later the Sun
        // is back, tinted blue with the fog, and no second surge AI has appeared.
        Assert.Equal(Color.blue, point.GetChild(2).GetComponent<Light>().color);
        Assert.False(Sun.enabled);
        Assert.NotNull(GameObject.Find("SurgeAI0"));
        Host.RunSeconds(3);
        Assert.True(Sun.enabled);
        Assert.Equal(new Color(.5f, .5f, 1, 1), Sun.color);
        Assert.Equal(new Color(.25f, .25f, .75f, 1), RenderSettings.fogColor);
        Assert.Null(GameObject.Find("SurgeAI1"));

        ai.position = Vector3.zero;
        Host.Step();
        // Stepping off the point hides the slider.
        Assert.False(slider.gameObject.activeSelf);
        ai.position = Manager.CapturePoints[1].transform.position;
        Host.RunSeconds(5.1f);
        // Winners holds only AI after the console's win command, so GameOver fired once, for the
        // AI side taking both points.
        Console("win Illuminati");
        Assert.Equal(new[] { Sides.AI }, Winners);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AfterFiveHundredSecondsNobodyWins()
    {
        // No winner after 498 s; within 5 s more the time limit ends the game for Sides.Nobody.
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
        Host.Run(20);
        Host.SetAxis("Horizontal1", 0);
        // Holding the axis through Run(20) moves the spectator to x = 11; the camera then settles
        // 5 units behind it, at (11, 0, -5).
        Assert.Equal(11, spectator.position.x, 3);
        Host.RunSeconds(10);
        Assert.InRange(Vector3.Distance(new Vector3(11, 0, -5), cam.position), 0, .01f);

        GameObject wall = new GameObject("Wall", typeof(BoxCollider));
        // The 4 by 4 by 1 wall at z = -3 spans x 8 to 12 and z -3.5 to -2.5, between spectator and
        // camera, so the camera is pulled in to z = -2, in front of it.
        wall.transform.position = new Vector3(10, 0, -3);
        wall.GetComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        Host.RunSeconds(10);
        Assert.InRange(Vector3.Distance(new Vector3(11, 0, -2), cam.position), 0, .01f);
    }
}
