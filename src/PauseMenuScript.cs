/*
 * Keeps a list of every object tagged "Menu_Secondary", keyed by object name. It tracks which
 * screen name is current. DisplayMenu sends "Hide" to the current screen before recording the
 * requested name as current.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a screen's name with its GameObject so that a screen can be looked up by name.
/// </summary>
public class Screens
{
    public string Name;
    public GameObject Screen;

    public Screens(string screenName, GameObject go_Screen)
    {
        Name = screenName;
        Screen = go_Screen;
    }
}

public class PauseMenuScript : MonoBehaviour
{
    private GameObject mplayer;
    private string screen_current;
    private string screen_prev;

    List<Screens> screenslist = new List<Screens>();

    int screenNum = 0;

    // Use this for initialization
    void Start()
    {
        // Objects are fetched again for each index, so this relies on the tag lookup returning
        // them in the same order each time.
        screenNum = GameObject.FindGameObjectsWithTag("Menu_Secondary").Length;

        for (int i = 0; i < screenNum; i++)
        {
            GameObject tempScreen = GameObject.FindGameObjectsWithTag("Menu_Secondary").GetValue(i) as GameObject;
            screenslist.Add(new Screens(tempScreen.name, tempScreen));
        }
    }

    #region Button
    /// <summary>
    /// Returns at once if the requested screen is already current. Otherwise it hides the listed
    /// screen whose name matches the current one, stores that name as the previous screen, and
    /// records the new name as current.
    /// </summary>
    void DisplayMenu(string displayedscreen)
    {
        if (displayedscreen == screen_current)
        {
            return;
        }

        if (displayedscreen != screen_current)
        {
            for (int i = 0; i < screenslist.Count; i++)
            {
                if (screenslist[i].Name == screen_current)
                {
                    screen_prev = screen_current;
                    screenslist[i].Screen.SendMessage("Hide");
                }
            }
            screen_current = displayedscreen;
        }
    }
    #endregion



    // Update is called once per frame
    void Update()
    {
    }
}
