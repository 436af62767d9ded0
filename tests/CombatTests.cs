/*
 * Tests for combat. Each test builds a small scene through the Host harness, steps frames or
 * seconds, and then checks health, the recorded killer, posted AkSoundEngine events and the
 * objects that were spawned or removed. Held arms the match scene's player with a generated gun,
 * and Target makes a box that holds still. Recorder counts the OnAmmoUpdate and OnDeath messages
 * that arrive by SendMessage, so tests can check how many times each one fired. Every test ends by
 * asserting that Host.Exceptions is empty, so an exception thrown during a frame fails the test
 * even when the other asserts pass.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Hears the messages a holder and a dying object get.
/// </summary>
public class Recorder : MonoBehaviour
{
    /// <summary>
    /// Unity messaging finds OnAmmoUpdate and OnDeath by name even though they are private, and
    /// each call adds one to its counter.
    /// </summary>
    public int AmmoUpdates, Deaths;
    void OnAmmoUpdate(Gun gun) { AmmoUpdates++; }
    void OnDeath() { Deaths++; }
}

/// <summary>
/// Shooting, melee, damage, elements and death (issue 5).
/// </summary>
public class CombatTests : GameTest
{
    /// <summary>
    /// The match scene's Illuminati player, moved off the lane to (-10, 0, -10), looking along +z and
    /// holding a gun generated at the level (a ray gun if asked) that it picked up through its
    /// Inventory; eye is its World Camera's position.
    /// </summary>
    static Gun Held(int level, out GameObject owner, out Vector3 eye, bool ray = false)
    {
        Host.Open(Scenes.Match);
        GameObject go;
        do
        {
            // Every pass spawns a new gun at (0, -100, 0), below the scene, and steps one frame so
            // the gun can set itself up. Without ray the loop keeps the first gun; with ray it
            // keeps generating until ShootsRay is true.
            go = WeaponGenerator.Generate_Weapon(level, Vector3.down * 100);
            Host.Step();
        } while (ray && !go.GetComponent<Gun>().ShootsRay);
        owner = GameObject.Find("PlayerController (1)");
        owner.transform.position = new Vector3(-10, 0, -10);
        // Recorder is added after the pickup message, which is sent synchronously, so ammo updates
        // caused by the pickup are not counted. The AmmoUpdates == shots assert in the first test
        // depends on this order.
        owner.SendMessage("OnPickingUp", go);
        owner.AddComponent<Recorder>();
        Gun gun = go.GetComponent<Gun>();
        // Read after the owner has moved, so eye is the camera's place at (-10, 0, -10) and
        // targets can be placed relative to it.
        eye = gun.OwnerCamera.transform.position;
        return gun;
    }

    static Health Target(Vector3 at, float size = 1f)
    {
        // The box is size wide, 2 high and 1 deep, with no gravity so it stays where it is put.
        // Recorder counts its deaths, and Health starts at 100, which the asserts below rely on.
        GameObject target = new GameObject("Target", typeof(BoxCollider), typeof(Rigidbody), typeof(Health), typeof(Recorder));
        target.transform.position = at;
        target.GetComponent<BoxCollider>().size = new Vector3(size, 2, 1);
        target.GetComponent<Rigidbody>().useGravity = false;
        return target.GetComponent<Health>();
    }

    [Fact]
    public void AnAttunedGunShootsATargetToDeathAndItsDeathEffectsRun()
    {
        // The drop check at the end expects level 4, which is one below this difficulty of 5.
        GameInfoManager.Difficulty = 5;
        Gun gun = Held(2, out GameObject shooter, out Vector3 eye);
        Health target = Target(eye + new Vector3(0, 0, 10));
        // Kinematic, so the hits do not push the target out of the line of fire.
        target.GetComponent<Rigidbody>().isKinematic = true;
        target.gameObject.AddComponent<Faction>().Side = Sides.AI;
        OnDeathEffects effects = target.gameObject.AddComponent<OnDeathEffects>();
        effects.DeathSound = "die";
        effects.EffectTime = 0.5f;
        effects.DropsGuns = true;
        // A chance of 1 makes the gun drop certain, so the drop assert cannot fail by chance.
        effects.DropGunChance = 1f;
        effects.Destroys = true;

        int shots = 0;
        // The loop is capped at 600 frames. shots counts only the Shoot calls that return true,
        // because the cooldown blocks the others.
        for (int i = 0; i < 600 && target.CurrentHealth > 0; i++)
        {
            if (gun.Shoot()) shots++;
            Host.Step();
        }
        Assert.True(target.CurrentHealth <= 0);
        Assert.Same(shooter, target.GetKilledBy());
        Assert.Equal(1, target.GetComponent<Recorder>().Deaths);
        // The match hears it: an AI killed by the Illuminati sets off a power surge, lights out.
        Assert.False(GameObject.Find("Sun").GetComponent<Light>().enabled);
        // Every shot that fires gives the holder one ammo update and posts the gun's shoot sound
        // once.
        Assert.Equal(shots, shooter.GetComponent<Recorder>().AmmoUpdates);
        Assert.Equal(shots, AkSoundEngine.PostedEvents.Count(e => e.EventName == gun.ShootSound));
        Assert.Contains(("die", target.gameObject), AkSoundEngine.PostedEvents);

        // 0.6 s is longer than the 0.5 s EffectTime, so Destroys has run by now.
        // Assert.False(target) relies on Unity's bool check, which is false for a destroyed
        // object.
        Host.RunSeconds(0.6f);
        Assert.False(target);
        // The dead drop a gun a level below the difficulty.
        Assert.Contains(Object.FindObjectsOfType<WeaponAttuner>(), w => (int)w.wepdata.value == 4 && Mathf.Abs(w.transform.position.z) < 1);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CoolDownAnEmptyClipAndReloadGateTheTrigger()
    {
        Gun gun = Held(1, out _, out _);
        int store = gun.GetStoredAmmo();
        Assert.True(gun.Shoot());
        // The second shot in the same frame is stopped by FireDelay.
        Assert.False(gun.Shoot());
        Assert.Equal(gun.AmmoPerClip - gun.AmmoSpentPerShot, gun.GetCurrAmmo());
        // Fires once per FireDelay until less than one shot's ammo is left. For example, a clip of
        // 10 at 3 per shot fires at 10, 7 and 4 and leaves 1, so left can be more than 0.
        while (gun.GetCurrAmmo() >= gun.AmmoSpentPerShot)
        {
            Host.Step(gun.FireDelay);
            Assert.True(gun.Shoot());
        }
        int left = gun.GetCurrAmmo();
        Host.Step(gun.FireDelay);

        // An empty gun clicks and reloads, and does not fire while reloading.
        Assert.False(gun.Shoot());
        Assert.False(gun.Shoot());
        Assert.Single(AkSoundEngine.PostedEvents, e => e.EventName == gun.OutOfAmmoSound);
        Assert.Single(AkSoundEngine.PostedEvents, e => e.EventName == gun.ReloadSound);
        // Just before ReloadTime runs out the clip is unchanged. 0.1 s later it is full again.
        Host.RunSeconds(gun.ReloadTime - 0.05f);
        Assert.Equal(left, gun.GetCurrAmmo());
        Host.RunSeconds(0.1f);
        Assert.Equal(gun.AmmoPerClip, gun.GetCurrAmmo());
        // The reload takes only what the clip needs from the store. For example, a store of 30, a
        // clip of 10 and 1 left gives 30 - 10 + 1 = 21.
        Assert.Equal(store - gun.AmmoPerClip + left, gun.GetStoredAmmo());
        Assert.True(gun.Shoot());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ARayHitsTheFirstInLineAndCritsShow()
    {
        // Unity's integer Random.Range leaves out the upper bound, so the level is 1 to 7.
        Gun gun = Held(Random.Range(1, 8), out _, out Vector3 eye, true);
        // crit is set to 100 so that every shot is expected to crit. That is why the damage
        // asserts below double Damage.
        gun.GetComponent<WeaponAttuner>().wepdata.crit = 100;
        // Both targets are 6 wide, so a small sideways spread still hits them. The second target
        // stands 3 units behind the first.
        Health first = Target(eye + new Vector3(0, 0, 5), 6f), second = Target(eye + new Vector3(0, 0, 8), 6f);
        first.gameObject.AddComponent<DamagePopUp>().PopupPrefab = Resources.Load<GameObject>("Effects/DamagePopup");
        // Shots follow the gun, which an enemy turns to its target away from its camera.
        gun.OwnerCamera.transform.rotation = Quaternion.Euler(0, 90, 0);
        gun.transform.rotation = Quaternion.identity;
        Assert.True(gun.Shoot());

        // All NumShots rays land on the first target, to 3 decimal places. For example, 1 shot of
        // damage 10 leaves 100 - 1 * 10 * 2 = 80.
        Assert.Equal(100 - gun.NumShots * gun.Damage * 2, first.CurrentHealth, 3);
        Assert.Equal(100, second.CurrentHealth);
        UnityEngine.UI.Text popup = first.GetComponent<DamagePopUp>().PopupCanvas.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>();
        // The popup shows the crit damage cut to a whole number, in yellow.
        Assert.Equal(((int)(gun.Damage * 2)).ToString(), popup.text);
        Assert.Equal(new Color(1, 1, 0), popup.color);
        LineRenderer ray = Object.FindObjectsOfType<LineRenderer>().First();
        // The ray ends at the first target's near face. The target's centre is 5 ahead and it is 1
        // deep, so the face is at 5 - 0.5 = 4.5.
        Assert.Equal(eye.z + 4.5f, ray.GetPosition(1).z, 3);
        Assert.Equal((gun.RayStartColor, gun.RayEndColor, gun.RayWidth), (ray.startColor, ray.endColor, ray.startWidth));
        Host.RunSeconds(0.2f);
        // The ray's LineRenderer is gone within 0.2 s.
        Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void InvulnerableAndGodModeTakeNoDamageAndDeathComesOnce()
    {
        Health target = Target(Vector3.zero);
        target.tag = "Player";
        target.Invulnerable = true;
        // Invulnerable stops the 50 damage. Then GodMode is called twice: the first call turns it
        // on for the next hit, and the second turns it off again.
        target.SendMessage("OnDamage", new DamageInfo(50, null));
        Assert.Equal(100, target.CurrentHealth);
        target.Invulnerable = false;
        CommandPrompt.GodMode();
        target.SendMessage("OnDamage", new DamageInfo(50, null));
        Assert.Equal(100, target.CurrentHealth);
        CommandPrompt.GodMode();
        // 150 damage takes 100 to -50. The second hit leaves health at -50 and does not send a
        // second death message.
        target.SendMessage("OnDamage", new DamageInfo(150, null));
        target.SendMessage("OnDamage", new DamageInfo(150, null));
        Assert.Equal(-50, target.CurrentHealth);
        Assert.Equal(1, target.GetComponent<Recorder>().Deaths);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FireBurnsInFiveTicksAndIceSlows()
    {
        Health target = Target(Vector3.zero);
        GameObject shooter = new GameObject("Shooter");
        // Fire takes its 30 at once. The burn then takes four 2-point ticks by 4.4 s (62) and the
        // fifth before 4.6 s (60), and after that it removes its DamageOverTime and its effect
        // child.
        target.SendMessage("OnDamage", new DamageInfo(30, shooter) { Type = damage_type.Fire });
        Assert.Equal(70, target.CurrentHealth);
        Assert.NotNull(target.transform.FindChild("Burning(Clone)"));
        Host.RunSeconds(4.4f);
        Assert.Equal(62, target.CurrentHealth);
        Host.RunSeconds(0.2f);
        Assert.Equal(60, target.CurrentHealth);
        Host.RunSeconds(1f);
        Assert.Equal(60, target.CurrentHealth);
        Assert.Null(target.GetComponent<DamageOverTime>());
        Assert.Null(target.transform.FindChild("Burning(Clone)"));
        // Burn damage counts as the shooter's, so the shooter is still recorded as the killer.
        Assert.Same(shooter, target.GetKilledBy());

        Rigidbody body = target.GetComponent<Rigidbody>();
        body.velocity = new Vector3(0, 0, 10);
        // Ice cuts the speed of 10 to between 3 and 4 within 10 frames. The slow and its effect
        // are gone within 2 s, and the hit takes health from 60 to 50.
        target.SendMessage("OnDamage", new DamageInfo(10, shooter) { Type = damage_type.Ice });
        Assert.NotNull(target.transform.FindChild("Slowed(Clone)"));
        Host.Run(10);
        Assert.InRange(body.velocity.z, 3f, 4f);
        Host.RunSeconds(2f);
        Assert.Null(target.GetComponent<Slowed>());
        Assert.Null(target.transform.FindChild("Slowed(Clone)"));
        Assert.Equal(50, target.CurrentHealth);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AGunSwingHitsOnceAndScares()
    {
        Gun gun = Held(1, out GameObject shooter, out Vector3 eye);
        // Just in front of and slightly above the eye, inside melee reach. The Step below lets the
        // new Fear component start before the swing.
        Health target = Target(eye + new Vector3(0, 0.5f, 1.5f));
        target.gameObject.AddComponent<Faction>().Side = Sides.AI;
        Fear fear = target.gameObject.AddComponent<Fear>();
        Host.Step();

        gun.Melee();
        Assert.True(gun.IsMeleeing());
        // The hit lands within 3 frames. It takes MeleeDamage once, pushes the target along +z,
        // away from the swinger, and adds at least about that much fear.
        Host.Run(3);
        Assert.Equal(100 - gun.MeleeDamage, target.CurrentHealth);
        Assert.Same(shooter, target.GetKilledBy());
        Assert.True(target.GetComponent<Rigidbody>().velocity.z > 0);
        Assert.True(fear.FearTotal > gun.MeleeDamage - 1);
        // The last three posted events must be exactly these three, in this order.
        Assert.Equal(new[] { gun.MeleeSwingSound, "meleeAttack", gun.MeleeHitSounds },
            AkSoundEngine.PostedEvents.Select(e => e.EventName).Skip(AkSoundEngine.PostedEvents.Count - 3));
        // The swing lasts 1 / (10 * MeleeAttackSpeed) s. The health check after it shows there was
        // no second hit.
        Host.RunSeconds(1f / (10 * gun.MeleeAttackSpeed));
        Assert.False(gun.IsMeleeing());
        Assert.Equal(100 - gun.MeleeDamage, target.CurrentHealth);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DyingUnitsLaunchAwayFromTheKillerAndExplodeForTheirFaction()
    {
        Health unit = Target(Vector3.zero);
        unit.gameObject.AddComponent<Faction>().Side = Sides.AI;
        OnDeathEffects effects = unit.gameObject.AddComponent<OnDeathEffects>();
        effects.DeathSound = "";
        effects.ExplosionSound = "boom";
        effects.Explodes = true;
        effects.Radius = 3;
        effects.Damage = 25;
        effects.Launches = true;
        effects.EffectTime = 0;
        // With Radius 3, near at distance 2 is inside the blast and far at distance 6 is outside
        // it.
        Health near = Target(new Vector3(2, 0, 0)), far = Target(new Vector3(6, 0, 0));
        GameObject killer = new GameObject("Killer");
        killer.transform.position = new Vector3(-5, 0, 0);
        Host.Step();

        // 200 damage kills the unit. Its 25-point explosion takes near to 75 and records the unit
        // as near's killer.
        unit.SendMessage("OnDamage", new DamageInfo(200, killer));
        Assert.Equal(75, near.CurrentHealth);
        Assert.Same(unit.gameObject, near.GetKilledBy());
        Assert.Equal(100, far.CurrentHealth);
        Host.Step();
        // One frame later, near has been pushed along +x, away from the blast. The unit is thrown
        // away from the killer at x = -5, so also along +x, and it rises faster than it moves
        // sideways.
        Assert.True(near.GetComponent<Rigidbody>().velocity.x > 0);
        Vector3 launch = unit.GetComponent<Rigidbody>().velocity;
        Assert.True(launch.x > 0 && launch.y > launch.x);
        // The explosion object's name carries the dying unit's faction, here AI.
        Assert.NotNull(GameObject.Find("Explosion AI(Clone)"));
        Assert.Contains(("boom", unit.gameObject), AkSoundEngine.PostedEvents);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DeathFadesStripsReapsAndMessagesThenRespawnRestores()
    {
        Health unit = Target(Vector3.zero);
        unit.gameObject.AddComponent<MeshRenderer>();
        Animator animator = unit.gameObject.AddComponent<Animator>();
        unit.gameObject.AddComponent<Faction>();
        GameObject child = new GameObject("Part", typeof(Recorder), typeof(MeshRenderer));
        child.transform.SetParent(unit.transform);
        OnDeathEffects effects = unit.gameObject.AddComponent<OnDeathEffects>();
        effects.DeathSound = "";
        effects.ChangesColor = true;
        effects.FadeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        effects.DeathColor = Color.black;
        effects.RemovesComponents = true;
        effects.ComponentNames.Add("Faction");
        effects.ReapsChildren = true;
        effects.Launches = true;
        // Host.Set writes these fields by name, because the test sets them with Host.Set instead
        // of plain assignment like the ones above.
        Host.Set(effects, "SendsMessageToChildren", true);
        Host.Set(effects, "Message", "OnDeath");
        Host.Set(effects, "MessageDelay", 0.5f);
        Host.Set(effects, "SendsAnimationTrigger", true);
        Host.Step();

        unit.SendMessage("OnDamage", new DamageInfo(200, null));
        // One frame after death, the Faction component has been removed, the child has had one
        // OnDeath and the animator flag is set.
        Host.Step();
        Assert.Null(unit.GetComponent<Faction>());
        Assert.Equal(1, child.GetComponent<Recorder>().Deaths);
        Assert.True(animator.GetBool("OnDeath"));
        // After MessageDelay (0.5 s) the child gets a second OnDeath. The linear fade is part way,
        // so red is between 0 and 1.
        Host.RunSeconds(0.5f);
        Color half = child.GetComponent<Renderer>().material.color;
        Assert.True(half.r < 1 && half.r > 0);
        Assert.Equal(2, child.GetComponent<Recorder>().Deaths);
        // At 1.1 s in total the 1 s fade has finished, so the colour is black.
        Host.RunSeconds(0.6f);
        Assert.Equal(Color.black, unit.GetComponent<Renderer>().material.color);

        // Respawn brings back white, a mass of 1 and Active.
        effects.OnRespawn();
        Assert.Equal(Color.white, unit.GetComponent<Renderer>().material.color);
        Assert.Equal(1f, unit.GetComponent<Rigidbody>().mass);
        Assert.True(effects.Active);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AnEnemySwingHitsThePlayerInReachAtItsPeak()
    {
        GameObject enemy = new GameObject("Meleer", typeof(Animator), typeof(Melee));
        enemy.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Anim/Melee");
        enemy.layer = 9;
        Melee melee = enemy.GetComponent<Melee>();
        melee.Damage = 10;
        int finished = 0;
        melee.MeleeFinished += () => finished++;
        // The player stands 1 ahead of the enemy and 1 up, inside its reach.
        Health player = Object.Instantiate(Resources.Load<GameObject>("Players/Player"), new Vector3(0, 1, 1), Quaternion.identity).GetComponent<Health>();
        Host.Step();

        melee.Swing();
        // The hit lands by 0.4 s and the swing finishes by 0.7 s. The check after 4 more seconds
        // shows it neither finishes nor hits again.
        Host.RunSeconds(0.4f);
        Assert.Equal(90, player.CurrentHealth);
        Assert.Equal(0, finished);
        Host.RunSeconds(0.3f);
        Assert.Equal(1, finished);
        Assert.False(enemy.GetComponent<Animator>().GetBool("MeleeBool"));
        Host.RunSeconds(4f);
        Assert.Equal(1, finished);

        // Something on the Ignore Raycast layer does not hide a target behind it.
        player.transform.position = new Vector3(0, 1, 50);
        // The new target is 2 ahead, with the layer-2 glass 1 ahead, between the enemy and the
        // target.
        Health target = Target(new Vector3(0, 0.8f, 2));
        GameObject glass = new GameObject("Glass", typeof(BoxCollider));
        glass.layer = 2;
        glass.transform.position = new Vector3(0, 0.8f, 1);
        Host.Step();
        melee.Swing();
        Host.RunSeconds(0.4f);
        Assert.Equal(90, target.CurrentHealth);
        Assert.Empty(Host.Exceptions);
    }
}
