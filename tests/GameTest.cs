using System.Reflection;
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
        ReadPads();
        GameInfoManager.Difficulty = 1;
        GameInfoManager.BossRoom = false;
        BossScript.active = false;
        WeaponGenerator.StaticOverride = false;
        WeaponGenerator.StaticLevel = 0;
        Gun.Shots.Clear();
        Blackboard.WaypointLists.Clear();
        StartMenuLogic.ReadyArray = new StartMenuLogic.ReadyStates[4];
        PauseLogic.PauseCanvases.Clear(); PauseLogic.IsPaused = false;
        foreach (string volume in new[] { "SFXVolume", "MUSVolume" })
            typeof(SliderLogic).GetField(volume, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 100f);
        CommandPrompt.PromptOpen = false; CommandPrompt.NumAutoplayers = 0;
        HUDScript.EnemiesRemaining = 0;
    }

    /// <summary>ControllerWrapper's read of the pads at start-up (once per run), from the pads set now.</summary>
    protected static void ReadPads()
    {
        ControllerWrapper.GamePads = new System.Collections.Generic.List<GamePadWrapper>();
        typeof(ControllerWrapper).GetMethod("ConnectGamepads", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    }
}
