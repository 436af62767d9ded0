using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A test leaf: logs "+Name" on enter, "-Name" on exit and Name plus its result on each tick, the
/// results following Results (R, S or F per tick over its life, the last one repeating).
/// </summary>
public class Probe : BTNode
{
    public static List<string> Log = new List<string>();
    public string Name;
    public string Results = "S";
    public float Util;
    int Ticks;

    public override void EnterBehavior() { Log.Add("+" + Name); SetStatus(BT_Status.Running); }
    public override void ExitBehavior() { Log.Add("-" + Name); }
    public override float Utility() { return Util; }
    public override BT_Status Update()
    {
        char r = Results[Mathf.Min(Ticks++, Results.Length - 1)];
        Log.Add(Name + r);
        return SetStatus(r == 'S' ? BT_Status.Success : r == 'F' ? BT_Status.Fail : BT_Status.Running);
    }
}

public class AITests : GameTest
{
    public AITests()
    {
        Probe.Log.Clear();
        StartMenuLogic.ReadyArray[0] = StartMenuLogic.ReadyStates.Ready;
        Host.Open(Scenes.Level);
        Object.Instantiate(Resources.Load("Enemies/Waypoints"));
    }

    static GameObject Spawn(string enemy, Vector3 at)
    {
        return (GameObject)Object.Instantiate(Resources.Load("Enemies/" + enemy), at, Quaternion.identity);
    }

    /// <summary>
    /// A gunner from its prefab running the given tree instead of its own. A node is "Type child
    /// child|Field=Value;Field=Value" and its ID is its index; types without "_" are test nodes.
    /// </summary>
    static GameObject Gunner(params string[] nodes)
    {
        BTAsset asset = ScriptableObject.CreateInstance<BTAsset>();
        foreach (string node in nodes)
        {
            string[] parts = node.Split('|');
            string[] head = parts[0].Split(' ');
            asset.Nodes.Add(new BTAsset.NodeData
            {
                Type = head[0].Contains("_") ? head[0] : head[0] + ", Tests",
                Children = head.Skip(1).Select(int.Parse).ToList(),
                Fields = parts.Length > 1 ? parts[1].Split(';').ToList() : new List<string>(),
            });
        }
        Resources.Load<BTAgent>("Enemies/Gunner").Asset = asset;
        return Spawn("Gunner", Vector3.zero);
    }

    /// <summary>
    /// Runs the tree for some frames on a fresh gunner, then stops it; gives the probes' log.
    /// </summary>
    static string Run(int frames, params string[] nodes)
    {
        GameObject gunner = Gunner(nodes);
        Host.Run(frames);
        gunner.SetActive(false);
        string log = string.Join(" ", Probe.Log);
        Probe.Log.Clear();
        return log;
    }

    static string Frame()
    {
        Probe.Log.Clear();
        Host.Step();
        return string.Join(" ", Probe.Log);
    }

    static void Logged(string error)
    {
        Assert.Contains(Host.Logs, line => line.EndsWith(error));
    }

    /// <summary>The level's player, moved to the given place.</summary>
    static GameObject Player(Vector3 at)
    {
        GameObject player = PlayerManager.PlayerList[0];
        player.transform.position = at;
        return player;
    }

    [Fact]
    public void GunnerPatrolsSpotsAPlayerEquipsAGunAndShootsAtIt()
    {
        GameObject player = Player(new Vector3(0, 1, -30));
        GameObject gunner = Spawn("Gunner", Vector3.zero);
        ((LEF_ShootAtAuto)gunner.GetComponent<BTAgent>().Tree.FindNodeByID(12)).Inaccuracy = 0;
        Transform gunShaker = gunner.transform.Find("Shaker/World Camera/GunShaker");

        // Patrol: it claims a free waypoint and walks toward it, armed with a gun generated at the
        // difficulty and held still at the primary position under its camera.
        Host.RunSeconds(0.5f);
        WaypointLogic waypoint = Assert.Single(Object.FindObjectsOfType<WaypointLogic>(), w => w.InUse);
        Assert.True(gunner.transform.position.magnitude > 0.5f);
        Gun gun = gunShaker.GetComponentInChildren<Gun>();
        Assert.Equal(GameInfoManager.Difficulty, (int)gun.GetComponent<WeaponAttuner>().wepdata.value);
        Assert.Same(gunShaker.parent.gameObject, gun.OwnerCamera);
        Assert.True(gun.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(AuthorityWeaponPositions.GetPrimaryWeaponPosition(), gun.transform.localPosition);
        Assert.Contains(("pickupObject", gun.gameObject), AkSoundEngine.PostedEvents);

        // Spot: a player coming into view breaks off the patrol, is marked and targeted.
        player.transform.position = gunner.transform.position + gunner.transform.forward * 8 + Vector3.up;
        Host.RunSeconds(0.5f);
        Assert.False(waypoint.InUse);
        Assert.Same(player, gunner.GetComponent<Aggro>().Target);
        Assert.NotNull(gunner.transform.Find("Exclamation(Clone)"));

        // Shoot: the gun in its hand, turned to the player (below it here), fires bursts until they
        // hurt the player.
        Assert.Same(gunner, gun.Owner);
        Health health = player.GetComponent<Health>();
        for (int i = 0; i < 300 && health.CurrentHealth == health.MaxHealth; i++)
            Host.Step();
        Assert.True(gun.GetCurrAmmo() < gun.AmmoPerClip);
        Assert.True(health.CurrentHealth < health.MaxHealth);
        Assert.True(Vector3.Angle(gun.transform.forward, player.transform.position - gun.transform.position) < 1f);

        // Out of sense its burst stops; it forgets, patrols, and spotting the player again as a walk
        // ends keeps the same gun.
        player.GetComponent<Sensable>().enabled = false;
        Host.Step();
        int ammo = gun.GetCurrAmmo() + gun.GetStoredAmmo();
        Host.RunSeconds(5.5f);
        Assert.Equal(ammo, gun.GetCurrAmmo() + gun.GetStoredAmmo());
        BTNode walk = gunner.GetComponent<BTAgent>().Tree.FindNodeByID(14);
        for (int i = 0; i < 1000 && walk.CurrIndex < 2; i++)
            Host.Step();
        player.GetComponent<Sensable>().enabled = true;
        player.transform.position = gunner.transform.position + gunner.transform.forward * 8 + Vector3.up;
        Host.RunSeconds(1f);
        Assert.Same(gun, Assert.Single(gunShaker.GetComponentsInChildren<Gun>()));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CompositesTickTheirChildrenInOrderAndPassOnFailureAndSuccess()
    {
        // Sequencer: in order, stops at the first failure and is entered again on the next frame.
        Assert.Equal("+a aR aS +b bF +a aS +b", Run(4, "SEL_Sequencer 1 2 3", "Probe|Name=a;Results=RS", "Probe|Name=b;Results=F", "Probe|Name=c"));
        Assert.Equal("+a aS +b bS +c cS", Run(3, "SEL_Sequencer 1 2 3", "Probe|Name=a", "Probe|Name=b", "Probe|Name=c"));
        // Selector: the next child after each failure, success ends it, all failing fails it.
        Assert.Equal("+a aF +b bS +a aF +b", Run(3, "SEL_Selector 1 2", "Probe|Name=a;Results=F", "Probe|Name=b"));
        GameObject gunner = Gunner("SEL_Selector 1 2", "Probe|Name=a;Results=F", "Probe|Name=b;Results=F");
        Host.Run(2);
        Assert.Equal(BT_Status.Fail, gunner.GetComponent<BTAgent>().Tree.Root.CurrStatus);
        gunner.SetActive(false);
        Probe.Log.Clear();
        // Parallel: enters all at once, skips children that succeeded, succeeds when none runs, fails on any failure.
        Assert.Equal("+a +b aR bS aS", Run(2, "SEL_Parallel 1 2", "Probe|Name=a;Results=RS", "Probe|Name=b"));
        Assert.Equal("+a +b aR bR aF", Run(2, "SEL_Parallel 1 2", "Probe|Name=a;Results=RF", "Probe|Name=b;Results=R"));
        // PrioritySelect: the highest utility, a tie keeps the lower index, none above 0 takes the first.
        Assert.Equal("+b bR", Run(1, "SEL_PrioritySelect 1 2 3", "Probe|Name=a;Util=0.2", "Probe|Name=b;Util=0.5;Results=R", "Probe|Name=c;Util=0.5"));
        Assert.Equal("+a aR", Run(1, "SEL_PrioritySelect 1 2", "Probe|Name=a;Results=R", "Probe|Name=b"));
        // RandomSelector: enters every child, runs one and reports its result.
        gunner = Gunner("SEL_RandomSelector 1 2", "Probe|Name=a", "Probe|Name=b;Results=F");
        Host.Step();
        string log = string.Join(" ", Probe.Log);
        Assert.Contains(log, new[] { "+a +b aS", "+a +b bF" });
        Assert.Equal(log.EndsWith("aS") ? BT_Status.Success : BT_Status.Fail, gunner.GetComponent<BTAgent>().Tree.Root.CurrStatus);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DecoratorsRepeatUntilTheirEndAndScoreDistance()
    {
        // AlwaysSucceed succeeds while its child still runs.
        Assert.Equal("+a aR +a aR", Run(2, "DEC_AlwaysSucceed 1", "Probe|Name=a;Results=R"));
        // RepeatForever restarts its child after success and failure alike.
        Assert.Equal("+a aS +a aF +a aS +a", Run(3, "DEC_RepeatForever 1", "Probe|Name=a;Results=SFS"));
        // RepeatUntilFail restarts on success and stops at the first failure.
        Assert.Equal("+a aS +a aF +a aS +a", Run(3, "DEC_RepeatUntilFail 1", "Probe|Name=a;Results=SFS"));
        // RepeatForTime: repeats until its time is up (then exits the child and succeeds), or the child fails.
        Assert.Equal("+a aS +a aS +a -a +a aS +a", Run(4, "DEC_RepeatForTime 1|RepeatTime=0.04", "Probe|Name=a"));
        Assert.Equal("+a aS +a aF +a aF", Run(3, "DEC_RepeatForTime 1|RepeatTime=1", "Probe|Name=a;Results=SF"));

        // DistancePriority: utility grows with the distance from the optimum (5): 8 gives 0.6, 6 gives 0.2.
        GameObject target = Player(new Vector3(0, 0, 8));
        string[] tree = { "SEL_PrioritySelect 1 3", "DEC_DistancePriority 2", "Probe|Name=near;Results=R", "Probe|Name=b;Util=0.5;Results=R" };
        GameObject gunner = Gunner(tree);
        gunner.GetComponent<BTAgent>().Tree.Target = target;
        Assert.Equal("+near nearR", Frame());
        Assert.Equal(0.6f, gunner.GetComponent<BTAgent>().Tree.Root.Children[0].Utility(), 3);
        gunner.SetActive(false);
        target.transform.position = new Vector3(0, 0, 6);
        Gunner(tree).GetComponent<BTAgent>().Tree.Target = target;
        Assert.Equal("+b bR", Frame());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SetNodeFieldWritesManualReadAndFunctionValues()
    {
        GameObject gunner = Gunner("SEL_Parallel 1 2 3 4 5",
            "LEF_SetNodeField|SetTargetName=Steering;SetFieldName=LookMode;FieldValue=Unoriented",
            "LEF_SetNodeField|SetTargetName=Aggro;SetFieldName=ForgetTime;GetTargType=GameObject;GetTargetName=Fear;GetFieldName=PanicThreshold",
            "LEF_SetNodeField|SetTargType=Script;SetTargetName=GameInfoManager;SetFieldName=Difficulty;FieldValue=3",
            "LEF_SetNodeField|SetTargetName=Steering;SetFieldName=Speed;GetTargType=Script;GetTargetName=Util;GetFieldName=GaussRand;GetSubType=Function;"
                + "GetFieldParam1=4.5;GetFieldType1=System.Single;GetFieldParam2=0;GetFieldType2=System.Single",
            "LEF_SetNodeField|SetTargetName=Steering;SetFieldName=Speed;SetSubType=Property;FieldValue=9");
        Host.Step();
        Assert.Equal(LookEnum.Unoriented, gunner.GetComponent<Steering>().LookMode);
        Assert.Equal(50f, gunner.GetComponent<Aggro>().ForgetTime);
        Assert.Equal(3, GameInfoManager.Difficulty);
        Assert.Equal(4.5f, gunner.GetComponent<Steering>().Speed);
        Logged("ERROR: Invalid parameters in SetNodeField on: Gunner(Clone) (UnityEngine.GameObject)");
        Assert.Equal(BT_Status.Running, gunner.GetComponent<BTAgent>().Tree.Root.CurrStatus);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ImpulseReceiverRedirectsItsParentWhenSensingDetects()
    {
        string receiver = "LEF_ImpulseReceiver|TargetNodeID=2;ComponentName=Sensing;ImpulseToRespondTo=DetectedObject";
        GameObject first = Gunner("SEL_Selector 1 2 3", "Probe|Name=a;Results=R", "Probe|Name=b;Results=R", receiver);
        Host.Run(2);
        Assert.Equal("aR", Frame());
        GameObject player = Player(new Vector3(0, 1, 5));
        Assert.Equal("-a +a bR", Frame());
        Assert.Equal("bR", Frame());

        // A sibling whose utility reaches ImpulseUtility keeps the parent as it is.
        player.SetActive(false);
        first.SetActive(false);
        Gunner("SEL_Selector 1 2 3", "Probe|Name=c;Results=R;Util=0.95", "Probe|Name=d;Results=R", receiver).transform.position = Vector3.left;
        Host.Step();
        player.SetActive(true);
        Host.Step();
        Assert.Equal("cR", Frame());
        Assert.Empty(Host.Exceptions);

        // Mistakes: a target ID naming no node, an agent without a tree.
        player.SetActive(false);
        Gunner("SEL_Selector 1", receiver.Replace("TargetNodeID=2", "TargetNodeID=9"));
        Resources.Load<BTAgent>("Enemies/Gunner").Asset = null;
        Spawn("Gunner", Vector3.zero);
        Host.Step();
        Logged("Error: Impulse Receiver did not have a valid target node");
        Logged("BTAsset not set in Gunner(Clone)");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SensesSpotLoseAndForgetFoes()
    {
        GameObject gunner = Gunner("DEC_RepeatWhileAggroed 1", "DEC_RepeatWhileSeeing 2", "Probe|Name=p;Results=R");
        Aggro aggro = gunner.GetComponent<Aggro>();
        GameObject ally = new GameObject("Ally", typeof(Faction), typeof(Sensable));
        ally.transform.position = new Vector3(0, 0, 4);
        ally.GetComponent<Faction>().Side = Sides.AI;
        GameObject player = Player(new Vector3(0, 1, 30));
        Host.Step();
        // Out of range, then behind, then an ally: no aggro; the tree fails each frame.
        player.transform.position = new Vector3(0, 0.5f, -5);
        Assert.Equal("+p -p", Frame());
        Assert.False(aggro.Aggroed);

        // In view: a foe is targeted and the spotting shows its mark and sound.
        player.transform.position = new Vector3(2, 0.5f, 8);
        Assert.Equal("+p pR", Frame());
        Assert.Same(player, aggro.Target);
        Assert.True(aggro.CanSeeTarget);
        Assert.Equal("pR", Frame());
        Assert.NotNull(gunner.transform.Find("Exclamation(Clone)"));
        Assert.Single(Host.OneShots(gunner.GetComponent<AudioSource>()));

        // A wall between: sight is lost but aggro stays; RepeatWhileSeeing fails and is entered again.
        GameObject wall = new GameObject("Wall", typeof(BoxCollider));
        wall.transform.position = new Vector3(1, 1, 6);
        wall.GetComponent<BoxCollider>().size = new Vector3(4, 4, 0.5f);
        Assert.Equal("-p +p", Frame());
        Assert.True(aggro.Aggroed);
        Assert.False(aggro.CanSeeTarget);

        // Forgotten after ForgetTime: AggroLost, and RepeatWhileAggroed fails.
        GameObject lost = null;
        aggro.AggroLost += obj => lost = obj;
        Host.RunSeconds(aggro.ForgetTime);
        Assert.Same(player, lost);
        Assert.False(aggro.Aggroed);
        Assert.Null(aggro.Target);
        Assert.Equal("+p -p", Frame());

        // Being hurt by a foe it cannot see aggroes it too.
        gunner.SendMessage("OnDamage", new DamageInfo(0f, player));
        Assert.Same(player, aggro.Target);
        Assert.False(aggro.CanSeeTarget);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FearPanicsTheEnemyUntilItCalms()
    {
        GameObject gunner = Gunner("DEC_RepeatWhilePanicked 1", "LEF_PanicWildly|Speed=6");
        Fear fear = gunner.GetComponent<Fear>();
        GameObject player = Player(new Vector3(0, 1, -4));
        Host.Run(2);
        BTNode root = gunner.GetComponent<BTAgent>().Tree.Root;
        Assert.Equal(BT_Status.Fail, root.CurrStatus);

        FearInfo info = new FearInfo(40f, player, Sides.Good);
        Fear.CauseFear(gunner.transform.position, 1f, ref info);
        Assert.False(fear.Panicking);
        Fear.CauseFear(gunner.transform.position, 1f, ref info);
        Assert.True(fear.Panicking);
        Vector3 start = gunner.transform.position;
        Host.RunSeconds(1f);
        Assert.Equal(BT_Status.Running, root.CurrStatus);
        Assert.Equal(6f, gunner.GetComponent<Steering>().Speed);
        Assert.True(Vector3.Distance(start, gunner.transform.position) > 1f);

        // Fear decays at FearDecayRate; at zero the enemy calms and the decorator fails.
        Host.RunSeconds(8f);
        Assert.False(fear.Panicking);
        Assert.Equal(BT_Status.Fail, root.CurrStatus);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SteeringTakesTheEnemyToAFreeWaypointAndReleasesIt()
    {
        GameObject gunner = Gunner("SEL_Sequencer 1 2", "LEF_SteerToFiringPoint|Speed=10", "LEF_Idle|IdleTime=100");
        Host.Step();
        WaypointLogic[] waypoints = Object.FindObjectsOfType<WaypointLogic>();
        WaypointLogic claimed = Assert.Single(waypoints, w => w.InUse);
        // Frozen, it walks far slower while Slowed lasts: the slow builds up (frames of one physics step).
        Host.Run(30, 0.02f);
        Vector3 start = gunner.transform.position;
        Host.Run(5, 0.02f);
        float free = Vector3.Distance(start, gunner.transform.position);
        gunner.SendMessage("OnDamage", new DamageInfo(1, null) { Type = damage_type.Ice });
        Host.Run(30, 0.02f);
        start = gunner.transform.position;
        Host.Run(5, 0.02f);
        Assert.True(Vector3.Distance(start, gunner.transform.position) < 0.4f * free);
        // Frozen again, the slow lasts its full 2 s from the new hit.
        gunner.SendMessage("OnDamage", new DamageInfo(1, null) { Type = damage_type.Ice });
        Host.RunSeconds(1.5f);
        Assert.NotNull(gunner.GetComponent<Slowed>());
        Host.RunSeconds(3f);
        Assert.False(claimed.InUse);
        Vector3 offset = claimed.transform.position - gunner.transform.position;
        Assert.True(new Vector3(offset.x, 0, offset.z).magnitude <= 0.5f);
        // A random walk arrives too.
        BTNode walk = Gunner("SEL_Sequencer 1 2", "LEF_SteerToRandomDes|Speed=10", "LEF_Idle|IdleTime=100").GetComponent<BTAgent>().Tree.FindNodeByID(1);
        for (int i = 0; i < 500 && walk.CurrStatus != BT_Status.Success; i++)
            Host.Step();
        Assert.Equal(BT_Status.Success, walk.CurrStatus);
        Assert.Empty(Host.Exceptions);

        // With every waypoint claimed there is nowhere to go; the arrived walks, exited, free none.
        foreach (WaypointLogic w in waypoints) w.SendMessage("OnClaim");
        walk.ExitBehavior();
        gunner.GetComponent<BTAgent>().Tree.FindNodeByID(1).ExitBehavior();
        Assert.All(waypoints, w => Assert.True(w.InUse));
        Gunner("LEF_SteerToRandomDes");
        Host.Step();
        Assert.Contains(Host.Exceptions, e => e.Message == "AI could not find legitimate destination");
        // A waypoint cloned on its own joins its group, the clone suffix aside.
        Assert.Contains((GameObject)Object.Instantiate(claimed.gameObject), gunner.GetComponent<WaypointUser>().Waypoints);
    }

    [Fact]
    public void CannonShootsClericShieldsAndBouncerPanics()
    {
        GameObject player = Player(new Vector3(0, 1, -15));
        GameObject cannon = Spawn("Cannon", Vector3.zero);
        GameObject cleric = Spawn("Cleric", new Vector3(4, 0, 0));
        GameObject bouncer = Spawn("Bouncer", new Vector3(-12, 0, 0));
        Host.Step();
        Assert.Equal(Color.white, bouncer.GetComponent<Renderer>().material.color);
        Host.RunSeconds(0.6f);
        // The cannon turns to the player it senses and fires a ball at it, at its speed and with a
        // flash, at the peak of its animation (0.5 s); the animation's end (1 s) lets it charge again.
        Assert.True(Vector3.Dot(cannon.transform.forward, Vector3.back) > 0.99f);
        Rigidbody ball = Object.FindObjectsOfType<MaintainVelocity>().Single().GetComponent<Rigidbody>();
        Assert.True(Vector3.Dot(ball.velocity.normalized, (player.transform.position - ball.transform.position).normalized) > 0.99f);
        Assert.Equal(10, ball.velocity.magnitude, 3);
        Assert.NotNull(GameObject.Find("CannonFlash(Clone)"));
        CannonLogic logic = cannon.GetComponentInChildren<CannonLogic>();
        Assert.True(logic.Charging);
        Host.RunSeconds(0.5f);
        Assert.False(logic.Charging);

        // The cleric shields the closest enemy with its beam, and again once the shield is gone.
        Transform shield = cannon.transform.Find("Shield(Clone)");
        Assert.NotNull(shield);
        LineRenderer beam = cleric.GetComponent<LineRenderer>();
        Assert.True(beam.enabled);
        Assert.Equal(cannon.transform.position, beam.GetPosition(1));
        shield.SendMessage("OnDamage", new DamageInfo(1, player) { Type = damage_type.Ice });
        Object.Destroy(shield.gameObject);
        Host.RunSeconds(4f);
        Assert.NotNull(cannon.transform.Find("Shield(Clone)"));

        // The bouncer wanders slowly in its own colour, turns magenta and runs fast while scared, and
        // calms down.
        Steering steering = bouncer.GetComponent<Steering>();
        Assert.Equal(2f, steering.Speed);
        FearInfo info = new FearInfo(60f, player, Sides.Good);
        Fear.CauseFear(bouncer.transform.position, 1f, ref info);
        Host.RunSeconds(3f);
        Assert.Equal(8f, steering.Speed);
        Assert.Equal(Color.magenta, bouncer.GetComponent<Renderer>().material.color);
        Host.RunSeconds(5f);
        Assert.Equal(2f, steering.Speed);
        Assert.Equal(Color.white, bouncer.GetComponent<Renderer>().material.color);

        // A blast above it pushes it over the ground, not under the floor.
        Explosion.At(bouncer.transform.position + new Vector3(1, 1, 0), 3, 0, 10, null, "", null);
        Host.RunSeconds(1f);
        Assert.Equal(0f, bouncer.transform.position.y, 3);
        Assert.Empty(Host.Exceptions);
    }
}
