/*
 * Runs a developer console toggled with the backquote key. A persistent daemon object, created on
 * first access to Instance, polls the key and opens or destroys a canvas whose input field sends
 * each finished line to CmdTextInput. That method splits the line on spaces, matches the
 * lowercased first word against a fixed set of commands, and passes the remaining words to a
 * helper. The helpers act on scene objects found by tag, name or type, mostly by sending Unity
 * messages. State is held in static fields, so the prompt, its field and the autoplayer count are
 * shared by every caller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CommandPrompt : MonoBehaviour
{
    public static GameObject CmdDaemon;
    public static GameObject CmdPrompt;
    public static InputField TextField;
    /// <summary>
    /// Tracks whether the canvas exists; Update flips it after each open or close.
    /// </summary>
    public static bool PromptOpen;
    /// <summary>
    /// Set by Autoplay just before it loads a scene.
    /// </summary>
    public static int NumAutoplayers = 0;

    private static CommandPrompt _Instance = null;
    /// <summary>
    /// The first access creates the daemon from the Util/CmdDaemon prefab, and DontDestroyOnLoad
    /// keeps it and its Update polling alive through scene changes.
    /// </summary>
    public static CommandPrompt Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject tempCmdDaemon = Resources.Load("Util/CmdDaemon") as GameObject;
                CmdDaemon = GameObject.Instantiate(tempCmdDaemon);

                _Instance = CmdDaemon.GetComponent<CommandPrompt>();
                DontDestroyOnLoad(CmdDaemon);
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Has no body, so calling it through Instance only triggers the lazy creation above.
    /// </summary>
    public void Init()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            if (!PromptOpen)
                OpenPrompt();
            else
                ClosePrompt();
            PromptOpen = !PromptOpen;
        }
    }

    public static void OpenPrompt()
    {
        // Each open instantiates a fresh canvas and ClosePrompt destroys it, so TextField is
        // looked up again every time.
        CmdPrompt = GameObject.Instantiate(Resources.Load("Util/CmdCanvas")) as GameObject;
        TextField = CmdPrompt.transform.FindChild("CmdInput").GetComponent<InputField>();
        TextField.ActivateInputField();
        // A new SubmitEvent replaces any listeners the prefab's field had, leaving CmdTextInput as
        // the only handler; onEndEdit fires whenever editing ends, not only on Enter.
        InputField.SubmitEvent se = new InputField.SubmitEvent();
        se.AddListener(CmdTextInput);
        TextField.onEndEdit = se;
        GUI.FocusControl("CmdInput");
    }

    public static void CmdTextInput(string arg)
    {
        // Splitting on single spaces keeps empty entries, so "killbytag  Enemy" with two spaces
        // puts an empty string in parameters[1]; an empty line yields one empty word that matches
        // no command.
        string[] parameters = arg.Split(' ');
        // Only the command word is lowercased; tags, names, sides and scene names keep their case.
        string mainParameter = parameters[0].ToLower();

        if (mainParameter == "killbytag")
        {
            KillByTag(arg, ref parameters);
        }
        else if (mainParameter == "killbyname")
        {
            KillByName(arg, ref parameters);
        }
        else if (mainParameter == "kill")
        {
            KillByName(arg, ref parameters);
        }
        else if (mainParameter == "teams")
        {
            Teams();
        }
        else if (mainParameter == "reset")
        {
            Reset();
        }
        else if (mainParameter == "godmode" || mainParameter == "g")
        {
            GodMode();
        }
        else if (mainParameter == "wipe")
        {
            Wipe();
        }
        else if (mainParameter == "boss")
        {
            Boss();
        }
        else if (mainParameter == "powersurge")
        {
            PowerSurge();
        }
        else if (mainParameter == "autoplay")
        {
            Autoplay(ref parameters);
        }
        else if (mainParameter == "win")
        {
            Win(ref parameters);
        }
        else if (mainParameter == "loadlevel")
        {
            LoadLevel(ref parameters);
        }
        else if (mainParameter == "overridegunlevel")
        {
            OverideGunLevel(ref parameters);
        }
        else if(mainParameter == "spawngunsatlevel" || mainParameter == "guns")
        {
            SpawnGunsAtLevel(ref parameters);
        }
        else if(mainParameter == "wingame")
        {
            SceneManager.LoadScene("WinScreen");
        }
        // Every line, known or not, ends by clearing and refocusing the field so the next command
        // can be typed at once.
        TextField.text = string.Empty;
        TextField.ActivateInputField();
        GUI.FocusControl("CmdInput");
    }

    public static void ClosePrompt()
    {
        Destroy(CmdPrompt);
    }

    public static void KillByTag(string input, ref string[] parameters)
    {
        // A command with no argument does nothing.
        if (parameters.Length < 2)
            return;
        try
        {
            // Unity throws UnityException for an undefined tag, which the catch turns into a log
            // line; a defined tag with no objects just yields an empty array.
            GameObject[] objs = GameObject.FindGameObjectsWithTag(parameters[1]);
            foreach (GameObject obj in objs)
            {
                obj.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
            }
        }
        catch (UnityException)
        {
            Debug.Log("ERROR: Invalid tag: " + parameters[1]);
        }
    }

    public static void KillByName(string input, ref string[] parameters)
    {
        if (parameters.Length < 2)
            return;
        try
        {
            // GameObject.Find returns a single active object, so only one of several same-named
            // objects receives OnDeath.
            GameObject obj = GameObject.Find(parameters[1]);
            Debug.Log(obj);
            if (obj != null)
            {
                // Without SendMessageOptions, Unity logs an error when the object has no OnDeath
                // receiver, unlike KillByTag.
                obj.SendMessage("OnDeath");
            }
        }
        catch (UnityException)
        {
            return;
        }
    }

    public static void Teams()
    {
        // Both this and PowerSurge reach the GameManager through the object named World.
        GameObject thisIsAVeryBadPractice = GameObject.Find("World");
        thisIsAVeryBadPractice.GetComponent<GameManager>().PrintTeams();
    }

    public static void Reset()
    {
        // Reloads the current scene by its index.
        Application.LoadLevel(Application.loadedLevel);
    }

    public static void GodMode()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Player");
        foreach(GameObject obj in objs)
        {
            // Sent with default options, so a Player-tagged object without an OnGodMode handler
            // causes a logged error.
            obj.SendMessage("OnGodMode");
        }
    }

    public static void Wipe()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("AI");
        foreach(GameObject obj in objs)
        {
            // A 999999 damage hit goes to every AI-tagged object; DontRequireReceiver silently
            // skips those without an OnDamage handler.
            obj.SendMessage("OnDamage", new DamageInfo(999999f, null), UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }

    public static void Boss()
    {
        //Find gameinfomanager to jump to final room using ManageLevel
        GameObject gameInfoObj = GameObject.Find("GameManager");
        GameInfoManager gimScript = gameInfoObj.GetComponent<GameInfoManager>();

        //Get ManageLevel from gameinfomanager
        ManageLevel managelevelScript = gimScript.LevelManager.GetComponent<ManageLevel>();

        //Jump to final room
        managelevelScript.CurrentRoom = managelevelScript.MaximumRooms - 1;
        // After the room index is set to the last room (MaximumRooms 5 gives 4), every AI-tagged
        // object is hit as in Wipe.
        Wipe();
    }

    public static void PowerSurge()
    {
        GameObject thisIsAVeryBadPractice = GameObject.Find("World");
        thisIsAVeryBadPractice.GetComponent<GameManager>().PowerSurgeHelper();
    }

    public static void Autoplay(ref string[] parameters)
    {
        // Exactly one argument sets the count: "autoplay 3" gives 3, while "autoplay" or "autoplay
        // 3 x" give 1; a non-numeric argument makes int.Parse throw before the scene loads.
        if (parameters.Length == 2)
        {
            NumAutoplayers = int.Parse(parameters[1]);
        }
        else
        {
            NumAutoplayers = 1;
        }
        Application.LoadLevel("LevelGenerationTest");
    }

    public static void Win(ref string[] parameters)
    {
        if(parameters.Length < 2)
            return;
        // Side names are matched case-sensitively, and "Government" maps to Sides.Good; any other
        // word does nothing.
        if(parameters[1] == "AI")
        {
            GameObject.FindObjectOfType<GameManager>().WinGame(Sides.AI);
        }
        else if(parameters[1] == "Government")
        {
            GameObject.FindObjectOfType<GameManager>().WinGame(Sides.Good);
        }
        else if(parameters[1] == "Illuminati")
        {
            GameObject.FindObjectOfType<GameManager>().WinGame(Sides.Illuminati);
        }
    }

    public static void LoadLevel(ref string[] parameters)
    {
        if (parameters.Length < 2)
            return;
        // The scene name is passed exactly as typed.
        SceneManager.LoadScene(parameters[1]);
    }

    public static void OverideGunLevel(ref string[] parameters)
    {
        if (parameters.Length < 2)
            return;
        // The flag is set before the level is parsed, so a non-numeric level leaves StaticOverride
        // on with the previous StaticLevel.
        WeaponGenerator.StaticOverride = true;
        WeaponGenerator.StaticLevel = int.Parse(parameters[1]);
    }

    public static void SpawnGunsAtLevel(ref string[] parameters)
    {
        if (parameters.Length < 2)
            return;
        int GunLevel = int.Parse(parameters[1]);
        WeaponGenerator WeaponGen = null;

        // Scans every active GameObject and calls SpawnWeapon on the first WeaponGenerator of
        // each, so one command spawns one weapon per object that carries a generator.
        foreach (GameObject GO in Object.FindObjectsOfType(typeof(GameObject)))
        {
            WeaponGen = GO.GetComponent<WeaponGenerator>();
            if (WeaponGen != null)
            {
                WeaponGen.SpawnWeapon(GunLevel);
            }
        }
    }
}
