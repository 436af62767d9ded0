/*
 * Drives the procedurally built level. Open loads the level scene with a player count and room
 * cap, EnterHallway moves every player into a hallway trigger, and Hud reads a player's enemy
 * counter. Sides and Directions are parallel arrays mapping door names to world directions,
 * ordered so that opposite doors share a pair. The tests walk room by room: each cleared room
 * builds the next one 80 units on, with its hallway midway, until clearing the boss room shows the
 * win screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// The level scene with MaximumRooms set and the players spawned, after its first frame.
    /// </summary>
    internal static GameInfoManager Open(int rooms, int players = 1)
    {
        // Set before the scene opens, so the scene starts with this many autoplayers.
        CommandPrompt.NumAutoplayers = players;
        Host.Open(Scenes.Level);
        // The cap is set after loading but before the step, so it is in place for the first frame
        // the step runs.
        Object.FindObjectOfType<ManageLevel>().MaximumRooms = rooms;
        Host.Step();
        return Object.FindObjectOfType<GameInfoManager>();
    }

    /// <summary>
    /// Every player walks into the trigger of the first hallway not entered yet.
    /// </summary>
    internal static void EnterHallway()
    {
        // FindObjectOfType returns any one match, so this reaches the intended hallway only while
        // a single HallwayScript is in the scene.
        Vector3 at = Object.FindObjectOfType<HallwayScript>().transform.position;
        foreach (GameObject player in PlayerManager.PlayerList)
            player.transform.position = at;
        // The step lets the hallway trigger register the moved players.
        Host.Step();
    }

    internal static string Hud(GameObject player)
    {
        return player.GetComponent<HUDScript>().GetCanvas().transform.FindChild("EnemiesRemain").GetComponent<Text>().text;
    }

    static readonly string[] Sides = { "NorthDoor", "SouthDoor", "EastDoor", "WestDoor" };
    static readonly Vector3[] Directions = { Vector3.forward, Vector3.back, Vector3.right, Vector3.left };

    static Vector3 Direction(string door) { return Directions[System.Array.IndexOf(Sides, door)]; }
    /// <summary>
    /// XOR with 1 swaps indexes 0 and 1 and indexes 2 and 3: NorthDoor (0) gives SouthDoor (1),
    /// EastDoor (2) gives WestDoor (3). An unknown name has index -1, which becomes -2 and throws.
    /// </summary>
    static string Opposite(string door) { return Sides[System.Array.IndexOf(Sides, door) ^ 1]; }

    [Fact]
    public void LevelIsBuiltAndClearedRoomByRoomUpToTheBoss()
    {
        GameInfoManager info = Open(4);
        ManageLevel level = info.LevelManager.GetComponent<ManageLevel>();
        List<Transform> rooms = level.CurrentLevelRooms;
        GameObject player = PlayerManager.PlayerList[0];
        // The starting room sits at the origin with no entrance door (-1); its walls and floor are
        // scaled to 40 units a side.
        Assert.Equal(Vector3.zero, rooms[0].position);
        Assert.Equal(-1, rooms[0].GetComponent<RoomManager>().ChosenEntranceDoor);
        Assert.Equal(new Vector3(40, 10, 1), rooms[0].Find("Walls/NorthWallNode/NorthWall").localScale);
        Assert.Equal(new Vector3(40, 1, 40), rooms[0].Find("Floor").localScale);

        for (int room = 1; room <= 3; room++)
        {
            RoomManager previous = rooms[room - 1].GetComponent<RoomManager>(), current = rooms[room].GetComponent<RoomManager>();
            Vector3 dir = Direction(previous.randExitDoor);
            // Before room n is entered, rooms 0 to n exist and Difficulty is n + 2; room 3, the
            // last of the four, is the boss room.
            Assert.Equal(room + 1, rooms.Count);
            Assert.Equal(room + 2, GameInfoManager.Difficulty);
            Assert.Equal(room == 3, GameInfoManager.BossRoom);
            // Rooms are 80 units apart along the previous exit's direction and the hallway sits
            // midway: an exit through NorthDoor at the origin puts the next room at (0, 0, 80) and
            // its hallway at (0, 0, 40).
            Assert.Equal(previous.transform.position + dir * 80, current.transform.position);
            Assert.Equal(Opposite(previous.randExitDoor), current.AllDoors[current.ChosenEntranceDoor].name);
            Assert.NotEqual("SouthDoor", current.randExitDoor);
            Assert.NotEqual(current.AllDoors[current.ChosenEntranceDoor], current.RoomExit);
            Assert.False(previous.RoomExit.GetComponent<MeshRenderer>().enabled);
            Assert.True(current.RoomExit.GetComponent<MeshRenderer>().enabled);
            HallwayManager hallway = Object.FindObjectsOfType<HallwayManager>().Single(h => h.transform.position == previous.transform.position + dir * 40);
            Assert.True(Vector3.Distance(dir, hallway.transform.forward) < 0.001f);
            // The hallway's weapon generators are capped at the index of the room it leads to.
            Assert.All(hallway.GetComponentsInChildren<WeaponGenerator>(), g => Assert.Equal(room, g.LocalMaxLevel));

            EnterHallway();
            Assert.Equal(room, info.RequestPlayerRoomLocation());
            // Unity's == reports a destroyed object as null, so entering the hallway destroyed the
            // room behind it.
            Assert.True(previous == null);
            GameObject entrance = current.AllDoors[current.ChosenEntranceDoor];
            // The entrance door moves to 5 units above the hallway floor and shows, shutting the
            // way back.
            Assert.Equal(hallway.transform.Find("HallwayFloor").position + Vector3.up * 5, entrance.transform.position);
            Assert.True(entrance.GetComponent<MeshRenderer>().enabled);
            Host.Step();
            // One step later the player is over 10 units past the hallway centre along the
            // direction of travel.
            Assert.True(Vector3.Dot(player.transform.position - hallway.transform.position, dir) > 10);
            // Ordinary rooms get one enemy per difficulty point up to their spawn count, the boss
            // room 5: room 1 at difficulty 3 with 4 spawns holds 3.
            int enemies = room < 3 ? Mathf.Min(GameInfoManager.Difficulty, current.transform.Find("Spawns").childCount) : 5;
            Assert.Equal(enemies, info.EnemyNum);
            Assert.Equal("ENEMIES REMAINING: " + enemies, Hud(player));

            // The boss can only be killed while it shoots, 20 s into its fight. The hallways' pushes
            // are over by then: the player stands on the floor.
            if (room == 3)
            {
                Host.RunSeconds(20.5f);
                Assert.Equal(1f, player.transform.position.y, 3);
            }
            CommandPrompt.Wipe();
            // Wiping leaves no enemies and opens the exit by hiding its renderer; outside the boss
            // room, the next pass's count check then finds one more room.
            Assert.Equal(0, info.EnemyNum);
            Assert.Equal("ENEMIES REMAINING: 0", Hud(player));
            Assert.False(current.RoomExit.GetComponent<MeshRenderer>().enabled);
            // The dead fade out (1 s) while the player walks on.
            Host.Step();
        }
        // The boss room was the last: clearing it builds nothing more and shows the win screen.
        Assert.Equal(4, rooms.Count);
        // Difficulty stays at the boss room's 5: clearing the last room raises it no further.
        Assert.Equal(5, GameInfoManager.Difficulty);
        Assert.Equal("WinScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void NoRoomFollowsItselfAndRoomsAreEnteredFromTheSouth()
    {
        ManageLevel level = Open(9).LevelManager.GetComponent<ManageLevel>();
        // Each Create call builds one more room on top of those made at open, still under the cap
        // of 9.
        for (int i = 0; i < 6; i++)
            level.LevelStateManager("Create");
        List<RoomManager> rooms = level.CurrentLevelRooms.Select(r => r.GetComponent<RoomManager>()).ToList();
        // Neighbouring rooms always differ in RoomID.
        for (int i = 1; i < rooms.Count; i++)
            Assert.NotEqual(rooms[i - 1].RoomID, rooms[i].RoomID);
        // Entered from the south, the side no exit may take.
        Assert.Contains(rooms, room => room.ChosenEntranceDoor == 1);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ARoomClearsWithItsLastEnemyAndCalms()
    {
        GameInfoManager info = Open(5);
        ManageLevel level = info.LevelManager.GetComponent<ManageLevel>();
        // The hazard exists before the room is entered, so the clearing can be seen to destroy it.
        GameObject player = PlayerManager.PlayerList[0], hazard = new GameObject("Hazard", typeof(HazardBehavior));
        PointToObjective arrow = player.GetComponentInChildren<PointToObjective>();
        // The arrow shows the starting room's exit until the player walks past it.
        Assert.True(arrow.Active);
        Assert.Equal(level.CurrentLevelRooms[0].GetComponent<RoomManager>().RoomExit.transform.position, arrow.Target);
        // Walking over the turn-off collider and into the hallway leaves the arrow off for the
        // fight.
        player.transform.position = Object.FindObjectOfType<ArrowTurnOffCollider>().transform.position;
        Host.Step();
        EnterHallway();
        RoomManager room = level.CurrentLevelRooms[1].GetComponent<RoomManager>();
        // Entering posts enterRoom on the room's entrance door.
        Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "enterRoom" && e.GameObject == room.AllDoors[room.ChosenEntranceDoor]);
        Host.Step();
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("AI");
        Assert.Equal(3, enemies.Length);
        // 1000 damage kills outright; after two of the three kills the counter reads 1 and the
        // exit, room list and arrow are unchanged.
        enemies[0].SendMessage("OnDamage", new DamageInfo(1000, player));
        enemies[1].SendMessage("OnDamage", new DamageInfo(1000, player));
        Assert.Equal("ENEMIES REMAINING: 1", Hud(player));
        Assert.True(room.RoomExit.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(2, level.CurrentLevelRooms.Count);
        Assert.False(arrow.Active);

        // The last kill clears the room at once: the exit opens with no sound posted on it, the
        // arrow points at it, a third room is built and Difficulty reaches 4.
        enemies[2].SendMessage("OnDamage", new DamageInfo(1000, player));
        Assert.False(room.RoomExit.GetComponent<MeshRenderer>().enabled);
        Assert.DoesNotContain(AkSoundEngine.PostedEvents, e => e.GameObject == room.RoomExit);
        Assert.True(arrow.Active);
        Assert.Equal(room.RoomExit.transform.position, arrow.Target);
        Assert.Equal(3, level.CurrentLevelRooms.Count);
        Assert.Equal(4, GameInfoManager.Difficulty);
        Material calm = Resources.Load<Material>("Levels/Calm");
        Transform garnish = room.transform.Find("Garnish").GetChild(0);
        // Clearing recolours the garnish to the Calm material and every door to the Door material.
        Assert.Equal(calm.color, garnish.GetComponent<MeshRenderer>().material.color);
        Assert.All(room.AllDoors, door => Assert.Equal(Resources.Load<Material>("Levels/Door").color, door.GetComponent<MeshRenderer>().material.color));
        Host.Step();
        // The hazard is gone one step after the clearing.
        Assert.True(hazard == null);
        player.transform.position = Object.FindObjectsOfType<ArrowTurnOffCollider>().Last().transform.position;
        Host.Step();
        Assert.False(arrow.Active);
        Assert.Empty(Host.Exceptions);
    }
}
