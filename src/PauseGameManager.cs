using UnityEngine;

/// <summary>
/// Pause menu toggled by Escape or P. pausemenuisDisplayed is the only record of the menu state,
/// and the cursor lock follows it.
/// </summary>
public class PauseGameManager : MonoBehaviour {
    GameObject mplayer;
    public GameObject pauseMenu;
    public GameObject confirmdestroyMenu;
    public GameObject toggleFullScreen;
    bool pausemenuisDisplayed;

	// Use this for initialization
	void Start () {
        // Looked up by name once. The object must already exist when Start runs.
        mplayer = GameObject.Find("PlayerController");
        pausemenuisDisplayed = false;
	}

    public void ToggleFullscreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    // Open Pause Menu
    public void OpenPauseMenu()
    {
        pauseMenu.GetComponent<MenuFunctionality>().Show();
        pausemenuisDisplayed = true;
        // The cursor is unlocked while the menu shows so that its buttons can be clicked.
        mplayer.GetComponent<PlayerController>().SendMessage("SwitchCursorLockState", "off");
    }
    // Close Pause Menu
    public void ClosePauseMenu()
    {
        pauseMenu.GetComponent<MenuFunctionality>().Hide();
        pausemenuisDisplayed = false;
        mplayer.GetComponent<PlayerController>().SendMessage("SwitchCursorLockState", "on");

    }

    public void QuitGame()
    {
        // Only asks for confirmation. ActuallyQuitGame does the quitting.
        confirmdestroyMenu.GetComponent<MenuFunctionality>().Show();
    }
    public void ActuallyQuitGame()
    {
        Application.Quit();
    }
    // Update is called once per frame
	void Update () {

        // Check if escape key or p key was pressed
        if (((Input.GetKeyDown(KeyCode.Escape)) || (Input.GetKeyDown(KeyCode.P))))
        {
            // if yes, toggle panel

            // pause menu is currently displayed
            if(pausemenuisDisplayed)
            {
                //hide it instead
                pauseMenu.GetComponent<MenuFunctionality>().Hide();
                // Must stay in step with ClosePauseMenu.
                pausemenuisDisplayed = false;
                mplayer.GetComponent<PlayerController>().SendMessage("SwitchCursorLockState", "on");
            }
            // pause menu not displayed
            else
            {
                // otherwise, show it

                pauseMenu.GetComponent<MenuFunctionality>().Show();
                // Must stay in step with OpenPauseMenu.
                pausemenuisDisplayed = true;
                mplayer.GetComponent<PlayerController>().SendMessage("SwitchCursorLockState", "off");
            }
        }
    }
}
