using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HUDTests : GameTest
{
    static Text Child(GameObject player, string name)
    {
        return player.GetComponent<HUDScript>().GetCanvas().transform.FindChild(name).GetComponent<Text>();
    }

    static int Showing(GameObject player, string prefab)
    {
        return player.GetComponent<HUDScript>().GetCanvas().transform.Cast<Transform>().Count(t => t.name == prefab + "(Clone)");
    }

    [Fact]
    public void OneTextOfAKindShowsAtATimeAndTheQueueRunsDry()
    {
        GameObject player = PlayerTests.Spawn();
        PlayerManager.HUDMessageToPlayers("ONE", Color.white, TextType.BigText);
        PlayerManager.HUDMessageToPlayers("TWO", Color.white, TextType.BigText);
        player.SendMessage("OnAddTextElement", new HUDTextElement(TextType.MedText, "MED", Color.yellow, 1));
        Host.Step();
        Assert.Equal(1, Showing(player, "BigText"));
        Assert.Equal(1, Showing(player, "MedText"));
        Assert.Equal("ONE", player.GetComponent<HUDScript>().GetCanvas().transform.FindChild("BigText(Clone)").GetComponent<Text>().text);

        Host.RunSeconds(2.1f);
        Assert.Equal(1, Showing(player, "BigText"));
        Assert.Equal("TWO", player.GetComponent<HUDScript>().GetCanvas().transform.FindChild("BigText(Clone)").GetComponent<Text>().text);
        Assert.Equal(0, Showing(player, "MedText"));
        Host.RunSeconds(2.1f);
        Assert.Equal(0, Showing(player, "BigText"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ReticleTakesTheColourOfTheFactionInSight()
    {
        GameObject player = PlayerTests.Spawn();
        Image reticle = player.GetComponent<HUDScript>().GetReticle().GetComponent<Image>();
        GameObject target = new GameObject("Target", typeof(BoxCollider));
        target.transform.position = player.transform.position + new Vector3(0, 0, 10);
        Host.Step();
        Assert.Equal(Color.white, reticle.color);

        target.AddComponent<Faction>().Side = Sides.AI;
        Host.Step();
        Assert.Equal(Color.red, reticle.color);

        target.GetComponent<Faction>().Side = Sides.Good;
        Host.Step();
        Assert.Equal(Color.green, reticle.color);

        // A neutral faction leaves the colour as it was.
        target.GetComponent<Faction>().Side = Sides.Neutral;
        Host.Step();
        Assert.Equal(Color.green, reticle.color);

        target.transform.position += new Vector3(0, 0, 300);
        Host.Step();
        Assert.Equal(Color.white, reticle.color);
    }

    [Fact]
    public void EnemiesHealthAndRevivePromptFollowTheirMessagesUnlessDisabled()
    {
        HUDScript.EnemiesRemaining = 3;
        GameObject player = PlayerTests.Spawn();
        HUDScript hud = player.GetComponent<HUDScript>();
        Assert.Equal("ENEMIES REMAINING: 3", Child(player, "EnemiesRemain").text);
        PlayerManager.UpdatePlayerEnemyIndicator(7);
        Assert.Equal("ENEMIES REMAINING: 7", Child(player, "EnemiesRemain").text);

        player.SendMessage("OnHealthUpdate", 80f);
        Assert.Equal("HP: 80", Child(player, "HealthBar").text);
        // No gun was added yet: the ammo text stays as it was.
        player.SendMessage("OnAmmoUpdate", (Gun)null);
        Assert.Equal("", Child(player, "AmmoText").text);

        hud.ToggleRevivePrompt(true);
        Assert.True(hud.GetCanvas().transform.FindChild("RevivePrompt").gameObject.activeSelf);
        hud.ToggleRevivePrompt(false);
        Assert.False(hud.GetCanvas().transform.FindChild("RevivePrompt").gameObject.activeSelf);

        hud.enabled = false;
        player.SendMessage("OnHealthUpdate", 10f);
        player.SendMessage("OnDeath");
        Host.Step();
        Assert.Equal("HP: 80", Child(player, "HealthBar").text);
        Assert.Equal(0, Showing(player, "BigText"));
    }
}
