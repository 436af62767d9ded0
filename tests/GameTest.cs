using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine and the game's own static state back to how a new run starts.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Echo = false;
        Host.Reset();
        Scenes.Define();
        GameInfoManager.Difficulty = 1;
        GameInfoManager.BossRoom = false;
        BossScript.active = false;
        WeaponGenerator.StaticOverride = false;
        WeaponGenerator.StaticLevel = 0;
        Gun.Shots.Clear();
        Blackboard.WaypointLists.Clear();
        GameInfoManager.Difficulty = 1;
        StartMenuLogic.ReadyArray = new StartMenuLogic.ReadyStates[4];
        CommandPrompt.NumAutoplayers = 0;
        HUDScript.EnemiesRemaining = 0;
    }
}
