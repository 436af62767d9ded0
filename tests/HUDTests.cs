/*
 * Checks the per-player HUD by reading its canvas: each test spawns a player, drives it with
 * messages such as OnDamage and OnPickingUp, manager broadcasts or elapsed time, then compares the
 * text, colour, sprite or count of named canvas children with the expected state. Part and Showing
 * look only at direct children of the canvas, where both the fixed HUD parts and the instantiated
 * message prefabs sit. Timed checks use ranges or come after a margin, so small differences in
 * frame length do not change them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HUDTests : GameTest
{
    /// <summary>
    /// FindChild searches direct children only and returns null when the name is absent, so a
    /// missing part ends in a NullReferenceException rather than a null result.
    /// </summary>
    static T Part<T>(GameObject player, string name) where T : Component
    {
        return player.GetComponent<HUDScript>().GetCanvas().transform.FindChild(name).GetComponent<T>();
    }

    /// <summary>
    /// Unity names an instantiated prefab after it with a "(Clone)" suffix, so this counts the live
    /// copies of one message prefab: with two MedText copies on the canvas it returns 2.
    /// </summary>
    static int Showing(GameObject player, string prefab)
    {
        return player.GetComponent<HUDScript>().GetCanvas().transform.Cast<Transform>().Count(t => t.name == prefab + "(Clone)");
    }

    [Fact]
    public void APlayersHudShowsItsGunsAmmoAHitAndAQueuedMedText()
    {
        GameObject player = PlayerTests.Spawn(0)[0];
        Host.Step();
        Assert.Equal("HP: 100", Part<Text>(player, "HealthBar").text);
        Gun gun = PlayerTests.DroppedGun(Vector3.zero).GetComponent<Gun>();
        player.SendMessage("OnPickingUp", gun.gameObject);
        // The ammo text is the current and stored counts joined by " | ", and it is already
        // updated when OnPickingUp returns, with no step in between.
        Assert.Equal(gun.GetCurrAmmo() + " | " + gun.GetStoredAmmo(), Part<Text>(player, "AmmoText").text);

        player.SendMessage("OnDamage", new DamageInfo(10, null));
        Host.Step();
        // 100 less the 10 damage; the null in DamageInfo is a hit with no source object.
        Assert.Equal("HP: 90", Part<Text>(player, "HealthBar").text);
        // The red sheen is part-visible right after the hit and fully clear (all four channels 0)
        // 0.4 s later, so its fade ends inside that window.
        Assert.InRange(Part<Image>(player, "FaceSheenRed").color.a, 0.3f, 0.6f);
        Host.RunSeconds(0.4f);
        Assert.Equal(Color.clear, Part<Image>(player, "FaceSheenRed").color);

        PlayerManager.HUDMessageToPlayers("LAVA IS RISING", Color.white, TextType.MedText);
        // At 1.5 s the medium text is still up, enlarged past 1.4 and fading to an alpha between
        // 0.1 and 0.5; by 2.1 s no copy of it remains.
        Host.RunSeconds(1.5f);
        Text med = Part<Text>(player, "MedText(Clone)");
        Assert.Equal("LAVA IS RISING", med.text);
        Assert.True(med.transform.localScale.x > 1.4f);
        Assert.InRange(med.color.a, 0.1f, 0.5f);
        Host.RunSeconds(0.6f);
        Assert.Equal(0, Showing(player, "MedText"));

        // On a canvas scaled as a camera-space canvas is, a mini text keeps its own size, as the others do.
        player.GetComponent<HUDScript>().GetCanvas().transform.localScale = Vector3.one * 0.01f;
        PlayerManager.HUDMessageToPlayers("+1", Color.white, TextType.MiniText);
        Assert.Equal(1, Part<Text>(player, "MiniText(Clone)").transform.localScale.x, 3);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OneBigTextShowsAtATimeAndTheQueueRunsDry()
    {
        GameObject player = PlayerTests.Spawn(0)[0];
        PlayerManager.HUDMessageToPlayers("ONE", Color.white, TextType.BigText);
        player.SendMessage("OnDeath");
        Host.Step();
        // Two big texts are waiting, the broadcast and the one OnDeath adds, yet only one is on
        // the canvas at a time.
        Assert.Equal(1, Showing(player, "BigText"));
        Assert.Equal("ONE", Part<Text>(player, "BigText(Clone)").text);

        // Each big text holds about 2 s: at 2.1 s the queued DEAD text has replaced ONE, and 2.1 s
        // after that the queue is empty.
        Host.RunSeconds(2.1f);
        Assert.Equal(1, Showing(player, "BigText"));
        Assert.Equal("DEAD", Part<Text>(player, "BigText(Clone)").text);
        Host.RunSeconds(2.1f);
        Assert.Equal(0, Showing(player, "BigText"));
    }

    [Fact]
    public void SlotsTakeTheGunsColoursAndFollowASwap()
    {
        GameObject player = PlayerTests.Spawn(0)[0];
        GameObject first = PlayerTests.DroppedGun(Vector3.zero), second = PlayerTests.DroppedGun(Vector3.zero);
        Host.Step();
        first.GetComponent<Gun>().RayEndColor = Color.blue;
        player.SendMessage("OnPickingUp", first);
        // With one gun held, the empty secondary slot's backdrop and element stay fully
        // transparent.
        Assert.Equal(Color.clear, Part<Image>(player, "SecondaryBackdrop").color);
        Assert.Equal(Color.clear, Part<Image>(player, "SecondaryElement").color);
        player.SendMessage("OnPickingUp", second);
        PlayerTests.Tap(KeyCode.Q);

        // Unity adds colours channel by channel, so adding this lowers only alpha, by 0.5: an
        // opaque colour comes out at alpha 0.5.
        Color half = new Color(0, 0, 0, -0.5f);
        // After the Q tap the first gun's colours fill the primary slot and the second's the
        // secondary; rarity colours are dimmed the same way even in the primary slot.
        Assert.Equal(Color.blue, Part<Image>(player, "PrimaryElement").color);
        Assert.Equal(second.GetComponent<Gun>().RayEndColor + half, Part<Image>(player, "SecondaryElement").color);
        Assert.Equal(first.GetComponent<WeaponPickup>().NameTextColor + half, Part<Image>(player, "PrimaryRarity").color);
        Assert.Same(second.GetComponent<WeaponPickup>().Picture, Part<Image>(player, "SecondarySlot").sprite);
        Assert.All(new[] { "PrimarySlot", "SecondarySlot" }, slot => Assert.NotNull(Part<Image>(player, slot).sprite));
        Assert.Equal(new Color(0, 0, 0, 0.5f), Part<Image>(player, "SecondaryBackdrop").color);
    }
    [Fact]
    public void ReticleTakesTheColourOfTheFactionInSight()
    {
        GameObject player = PlayerTests.Spawn(0)[0];
        Image reticle = player.GetComponent<HUDScript>().GetReticle().GetComponent<Image>();
        GameObject target = new GameObject("Target", typeof(BoxCollider));
        // The target sits 10 units along +z from the player, where the reticle is expected to see
        // it.
        target.transform.position = player.transform.position + new Vector3(0, 0, 10);
        Host.Step();
        Assert.Equal(Color.white, reticle.color);

        // The Faction side picks the colour: AI red, Good green, Neutral or no Faction at all
        // white.
        target.AddComponent<Faction>().Side = Sides.AI;
        Host.Step();
        Assert.Equal(Color.red, reticle.color);

        target.GetComponent<Faction>().Side = Sides.Good;
        Host.Step();
        Assert.Equal(Color.green, reticle.color);

        target.GetComponent<Faction>().Side = Sides.Neutral;
        Host.Step();
        Assert.Equal(Color.white, reticle.color);

        // At 310 units the target is beyond the reticle's reach and the colour returns to white.
        target.transform.position += new Vector3(0, 0, 300);
        Host.Step();
        Assert.Equal(Color.white, reticle.color);
    }

    [Fact]
    public void EnemiesAndRevivePromptFollowTheirCallsAndADisabledHudIgnoresMessages()
    {
        // The static count is set before the spawn, and the new HUD shows it at once.
        HUDScript.EnemiesRemaining = 3;
        GameObject player = PlayerTests.Spawn(0)[0];
        HUDScript hud = player.GetComponent<HUDScript>();
        Assert.Equal("ENEMIES REMAINING: 3", Part<Text>(player, "EnemiesRemain").text);
        PlayerManager.UpdatePlayerEnemyIndicator(7);
        Assert.Equal("ENEMIES REMAINING: 7", Part<Text>(player, "EnemiesRemain").text);

        player.SendMessage("OnHealthUpdate", 80f);
        // No gun was added yet: the ammo text stays as it was.
        player.SendMessage("OnAmmoUpdate", (Gun)null);
        Assert.Equal("", Part<Text>(player, "AmmoText").text);

        hud.ToggleRevivePrompt(true);
        Assert.True(hud.GetCanvas().transform.FindChild("RevivePrompt").gameObject.activeSelf);
        hud.ToggleRevivePrompt(false);
        Assert.False(hud.GetCanvas().transform.FindChild("RevivePrompt").gameObject.activeSelf);

        // Unity's SendMessage also reaches methods on disabled components, so it is the HUD's own
        // handling that must keep the health at 80 and show no death text.
        hud.enabled = false;
        player.SendMessage("OnHealthUpdate", 10f);
        player.SendMessage("OnDeath");
        Host.Step();
        Assert.Equal("HP: 80", Part<Text>(player, "HealthBar").text);
        Assert.Equal(0, Showing(player, "BigText"));
    }
}
