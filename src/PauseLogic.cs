/*
 * Tracks pause menus per player: a static dictionary maps each paused player object to its own
 * pause canvas, and TogglePause opens or closes that player's menu. Opening spawns the canvas,
 * wires its buttons to the owner and lifts the player's camera. Closing reverses these steps. Game
 * time stops only once the number of paused players reaches the number of active gamepads, and any
 * completed unpause resumes it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PauseLogic
{
    /// <summary>
    /// Keyed by the owning player object; IsPaused is recomputed from its count after each toggle.
    /// </summary>
    public static Dictionary<GameObject, GameObject> PauseCanvases = new Dictionary<GameObject, GameObject>();

    private static PauseLogic InstanceData = null;
    /// <summary>
    /// Created lazily on first access; its daemon fields are filled in by PauseDaemon.Start.
    /// </summary>
    public static PauseLogic Instance
    {
        get
        {
            if (InstanceData == null)
            {
                InstanceData = new PauseLogic();
            }
            return InstanceData;
        }
    }

    public PauseDaemon Daemon;
    public AudioSource DaemonAudio;

    public static bool IsPaused = false;
    public static bool PauseRequested = false;

    public static void TogglePause(GameObject owner)
    {
        if (PauseCanvases.ContainsKey(owner))
        {
            RealUnpause(owner);
        }
        else
        {
            RealPause(owner);
        }
        // Computed after the change, so it stays true while any other player is still paused.
        IsPaused = PauseCanvases.Count > 0;
        PauseRequested = false;
    }

    static void RealPause(GameObject owner)
    {
        GameObject canvas = (GameObject)GameObject.Instantiate(Resources.Load("Util/PauseCanvas"));
        PauseMenuLogic logic = canvas.GetComponent<PauseMenuLogic>();

        // Each lambda captures owner, so a button always acts for the player whose canvas it sits
        // on.
        canvas.transform.FindChild("ResumeButton").GetComponent<Button>()
            .onClick.AddListener(() => { logic.ResumeGameButton(owner); });
        canvas.transform.FindChild("HowToPlayButton").GetComponent<Button>()
            .onClick.AddListener(() => { logic.HowToPlayButton(owner); });
        canvas.transform.FindChild("Options").GetComponent<Button>()
            .onClick.AddListener(() => { logic.OptionsButton(owner); });
        canvas.transform.FindChild("CheatCodesButton").GetComponent<Button>()
            .onClick.AddListener(() => { logic.CheatButton(owner); });
        canvas.transform.FindChild("Credits").GetComponent<Button>()
            .onClick.AddListener(() => { logic.CreditsScreen(owner); });
        canvas.transform.FindChild("Restart").GetComponent<Button>()
            .onClick.AddListener(() => { logic.RestartGameButton(owner); });
        canvas.transform.FindChild("QuitButton").GetComponent<Button>()
            .onClick.AddListener(() => { logic.QuitButton(owner); });

        canvas.GetComponent<Canvas>().worldCamera = owner.GetComponent<PlayerController>().MyWorldCamera.GetComponent<Camera>();
        // The camera is raised 50 units while paused and RealUnpause lowers it by the same amount,
        // so the two offsets must stay paired.
        owner.GetComponent<PlayerController>().MyWorldCamera.transform.position += new Vector3(0f, 50f, 0f);
        owner.GetComponent<PlayerController>().MyWorldCamera.transform.FindChild("GunShaker").gameObject.SetActive(false);
        owner.GetComponent<PlayerController>().MyWorldCamera.transform.FindChild("Hud Camera").gameObject.SetActive(false);

        canvas.GetComponent<Canvas>().planeDistance = 1f;
        logic.Owner = owner;
        logic.Player = owner.GetComponent<PlayerController>();

        PauseCanvases.Add(owner, canvas);
        owner.SendMessage("OnTogglePause");

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // Example: with two active gamepads, one paused player leaves time running; the second
        // pause makes the count 2 and sets timeScale to 0.
        if (PauseCanvases.Count >= ControllerWrapper.NumActiveGamepads())
        {
            Time.timeScale = 0f;
        }
    }

    static void RealUnpause(GameObject owner)
    {
        GameObject canvas;
        // Reached only when TogglePause found the key, so canvas is filled here.
        PauseCanvases.TryGetValue(owner, out canvas);

        PauseMenuLogic logic = canvas.GetComponent<PauseMenuLogic>();

        // When the logic's CurrCanvas is not the pause canvas, this only calls ReturnToPause and
        // leaves the entry in PauseCanvases, so the player stays paused.
        if (canvas != logic.CurrCanvas)
        {
            logic.ReturnToPause();
            return;
        }


        owner.GetComponent<PlayerController>().MyWorldCamera.transform.position -= new Vector3(0f, 50f, 0f);
        owner.GetComponent<PlayerController>().MyWorldCamera.transform.FindChild("GunShaker").gameObject.SetActive(true);
        owner.GetComponent<PlayerController>().MyWorldCamera.transform.FindChild("Hud Camera").gameObject.SetActive(true);
        GameObject.Destroy(canvas);

        PauseCanvases.Remove(owner);

        owner.SendMessage("OnTogglePause");

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // A single unpause restores full-speed time, even while other players still have menus
        // open.
        Time.timeScale = 1f;


    }

}
