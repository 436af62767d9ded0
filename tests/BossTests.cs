using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : GameTest
{
    GameInfoManager Info;
    GameObject Boss, Player;

    /// <summary>
    /// A level of two rooms, so the boss room is the first one built; the player waits in it.
    /// </summary>
    void OpenBossRoom()
    {
        Info = LevelTests.Open(2);
        Boss = GameObject.Find("Boss");
        Player = PlayerManager.PlayerList[0];
    }

    void EnterBossRoom()
    {
        LevelTests.EnterHallway();
        Player.transform.position = Boss.transform.position + new Vector3(12, 0, 0);
    }

    [Fact]
    public void BossSpawnsRaisesLavaAndShootsInTurn()
    {
        OpenBossRoom();
        Transform lava = GameObject.Find("Lava").transform;
        Host.RunSeconds(3);
        Assert.True(Boss.transform.Find("Shield").gameObject.activeSelf);
        // The boss counts only once its room starts, with the first wave: 1 + 4.
        Assert.Equal(0, Info.EnemyNum);

        EnterBossRoom();
        Boss.SendMessage("OnDamage", new DamageInfo(10, Player));
        Assert.True(BossScript.active);
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "enterBoss");
        Host.Step();
        Assert.Equal(3, Object.FindObjectsOfType<BTAgent>().Count(a => a.name == "Bouncer(Clone)"));
        Assert.Equal(1, Object.FindObjectsOfType<BTAgent>().Count(a => a.name == "Cleric(Clone)"));
        Assert.Equal(5, Info.EnemyNum);
        Assert.Equal("ENEMIES REMAINING: 5", LevelTests.Hud(Player));

        // LavaRise from 10 s: the message once, the lava up by about maxDist and down again.
        Host.RunSeconds(10.5f);
        Transform hud = Player.GetComponent<HUDScript>().GetCanvas().transform;
        Assert.Equal(new[] { "LAVA IS RISING" }, hud.Cast<Transform>().Where(t => t.name == "MedText(Clone)").Select(t => t.GetComponent<Text>().text));
        Boss.SendMessage("OnDamage", new DamageInfo(10, Player));
        float top = lava.position.y;
        for (int f = 0; f < 540; f++)
        {
            Host.Step();
            top = Mathf.Max(top, lava.position.y);
        }
        Assert.InRange(top, 0.85f, 0.95f);
        Assert.InRange(lava.position.y, -1.05f, -0.8f);
        Assert.DoesNotContain(hud.Cast<Transform>(), t => t.name == "MedText(Clone)");
        Assert.DoesNotContain(Object.FindObjectsOfType<OnCollideEffects>(), b => b.name == "BossBullet(Clone)");

        // SpinAndShoot from 20 s: no shield, the boss hurt only now (freezing too), volleys of four
        // bullets 8 from it at right angles that live on through its pedestal, the player hit (the
        // wandering bouncers set aside, out of the bullets' way).
        Host.RunSeconds(0.6f);
        foreach (BTAgent bouncer in Object.FindObjectsOfType<BTAgent>().Where(a => a.name == "Bouncer(Clone)"))
            bouncer.gameObject.SetActive(false);
        Assert.False(Boss.transform.Find("Shield").gameObject.activeSelf);
        Boss.SendMessage("OnDamage", new DamageInfo(10, Player) { Type = damage_type.Ice });
        Assert.Equal(90, Boss.GetComponent<Health>().CurrentHealth);
        OnCollideEffects[] old = Object.FindObjectsOfType<OnCollideEffects>(), volley;
        do
        {
            Host.Step();
            volley = Object.FindObjectsOfType<OnCollideEffects>().Where(b => b.name == "BossBullet(Clone)").Except(old).ToArray();
        } while (volley.Length == 0);
        Assert.Equal(4, volley.Length);
        Vector3[] velocities = volley.Select(b => b.GetComponent<Rigidbody>().velocity).ToArray();
        Assert.All(volley, b => Assert.Equal(8, Vector3.Distance(b.transform.position, Boss.transform.position), 3));
        Assert.All(velocities, v => Assert.Equal(50, v.magnitude, 3));
        Assert.Equal(0, (velocities[0] + velocities[1] + velocities[2] + velocities[3]).magnitude, 3);
        Assert.Equal(0, Vector3.Dot(velocities[0], velocities[2]), 3);
        Host.Step();
        Assert.All(volley, b => Assert.True(b != null));
        Health health = Player.GetComponent<Health>();
        bool shot = false;
        for (int f = 0; f < 240; f++)
        {
            float before = health.CurrentHealth;
            Host.Step();
            shot |= health.CurrentHealth < before && health.GetKilledBy().name == "BossBullet(Clone)";
        }
        Assert.True(shot);

        // Back to EnemySpawn at 25 s with the shield on and a new wave.
        Host.RunSeconds(1);
        Assert.True(Boss.transform.Find("Shield").gameObject.activeSelf);
        Assert.True(Boss.GetComponent<Health>().Invulnerable);
        Assert.Equal(9, Info.EnemyNum);
        Assert.Empty(Host.Exceptions);
    }
}
