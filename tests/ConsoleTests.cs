/*
 * Tests for the in-game command console. Tap, taken from MenuTests, opens and closes the console
 * with the backquote key. Enter types a line, submits it and steps one frame so the command runs
 * before the asserts. The tests check what the commands do to scenes, health, rooms, guns and
 * logs, including typed commands that are not known.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MenuTests;

public class ConsoleTests : GameTest
{
    /// <summary>Types a line into the open console and presses Enter.</summary>
    static void Enter(string line) { Host.Type(line); Host.Submit(); Host.Step(); }

    /// <summary>
    /// Makes an AI-tagged object with a MeshRenderer. Its OnDamageEffects.Active shows whether a
    /// kill command reached it.
    /// </summary>
    static OnDamageEffects Drone(string name)
    {
        GameObject drone = new GameObject(name, typeof(MeshRenderer)) { tag = "AI" };
        return drone.AddComponent<OnDamageEffects>();
    }

    [Fact]
    public void TypedCommandsArmGuardJumpToTheBossAndWipeInTheLevel()
    {
        StartMenuLogic.ReadyArray[0] = StartMenuLogic.ReadyStates.Ready;
        Host.Open(Scenes.Level);
        Host.Run(3);
        ManageLevel level = Object.FindObjectOfType<ManageLevel>();
        int firstRoom = level.CurrentRoom;
        Tap(KeyCode.BackQuote);
        Enter("guns 3");
        // "guns 3" makes every WeaponGenerator produce a gun whose name starts with "Lvl: 3".
        Assert.Equal(Object.FindObjectsOfType<WeaponGenerator>().Length, Object.FindObjectsOfType<Gun>().Count(g => g.name.StartsWith("Lvl: 3")));
        // With G on, a 50-point hit leaves the player at full health.
        Enter("G");
        Health player = GameObject.Find("Player1").GetComponent<Health>();
        player.SendMessage("OnDamage", new DamageInfo(50, null));
        Assert.Equal(player.MaxHealth, player.CurrentHealth);

        Enter("boss");
        // "boss" moves to the last room, at index MaximumRooms - 1.
        Assert.Equal(level.MaximumRooms - 1, level.CurrentRoom);
        // The player walks into the hallway: the next room's enemies spawn.
        GameObject.Find("Player1").transform.position = Object.FindObjectOfType<HallwayScript>().transform.position;
        Host.Run(3);
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("AI");
        Assert.NotEmpty(enemies);
        Assert.Equal(2, level.CurrentLevelRooms.Count);
        Enter("wipe");
        Assert.All(enemies, e => Assert.True(e.GetComponent<Health>().CurrentHealth <= 0));
        Assert.NotNull(level.CurrentLevelRooms[2].GetComponentInChildren<BossScript>());

        // The gun level set here still applies after "reset" reloads the level back at its first
        // room.
        Enter("overridegunlevel 4");
        Enter("reset");
        Host.Run(2);
        Assert.Equal(firstRoom, Object.FindObjectOfType<ManageLevel>().CurrentRoom);
        Assert.All(Object.FindObjectsOfType<Gun>(), g => Assert.StartsWith("Lvl: 4", g.name));
        // The reloaded level goes on: the first room's enemies spawn and patrol.
        GameObject.Find("Player1").transform.position = Object.FindObjectOfType<HallwayScript>().transform.position;
        Host.RunSeconds(10, 0.05f);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("AI"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CommandsIgnoreCaseAndSkipWhatIsUnknown()
    {
        new GameObject("CommandStarter", typeof(CommandStarter));
        OnDamageEffects a = Drone("DroneA"), b = Drone("DroneB");
        Tap(KeyCode.BackQuote);
        // Opening the console gives focus to the text field.
        Assert.True(CommandPrompt.TextField.isFocused);
        // Kill finds objects by name and ignores the case of the command, so only DroneA is
        // affected.
        Enter("Kill DroneA");
        Assert.False(a.Active);
        Assert.True(b.Active);
        Enter("KILLBYTAG AI");
        Assert.False(b.Active);
        // An unknown tag logs an error. An unknown command is skipped: the field is cleared and
        // keeps focus.
        Enter("killbytag Nope");
        Assert.Contains("ERROR: Invalid tag: Nope", Host.Logs);
        Enter("dance now");
        Assert.Equal("", CommandPrompt.TextField.text);
        Assert.True(CommandPrompt.TextField.isFocused);
        Tap(KeyCode.BackQuote);
        Assert.False(CommandPrompt.CmdPrompt);

        Tap(KeyCode.BackQuote);
        Enter("LoadLevel TitleScreen");
        Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
        Tap(KeyCode.BackQuote);
        Tap(KeyCode.BackQuote);
        Enter("autoplay");
        // autoplay with no number means one autoplayer. "autoplay 2" goes on to load the level
        // with two players.
        Assert.Equal(1, CommandPrompt.NumAutoplayers);
        Tap(KeyCode.BackQuote);
        Tap(KeyCode.BackQuote);
        Enter("autoplay 2");
        Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
        Assert.Equal(2, PlayerManager.PlayerCount);
        Tap(KeyCode.BackQuote);
        Tap(KeyCode.BackQuote);
        Enter("WinGame");
        Assert.Equal(Scenes.Win, SceneManager.GetActiveScene().name);
        // Only one CommandPrompt is left after all the scene loads.
        Assert.Single(Object.FindObjectsOfType<CommandPrompt>());
        Tap(KeyCode.BackQuote);
        Host.RunSeconds(1);
        // Pressing Space on the win screen goes back to the title within 3.1 s.
        Tap(KeyCode.Space);
        Host.RunSeconds(3.1f);
        Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Exceptions);
    }
}
