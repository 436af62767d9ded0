using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoLogic : MonoBehaviour
{

    public Texture LogoTexture; // assign in editor. If not, nothing is drawn
    public string LoadLevelName = "GamepadScreen"; // set it after the splash
    public string SkipToName = "TitleScreen"; // allow skipping to a specific scene like TitleScreen
    public float Timer = 3f; // Wait 3 seconds before loading next scene

    void Update()
    {
        // The countdown runs on scaled frame time, so a time scale of zero stops it.
        Timer -= Time.deltaTime;
        if (Timer <= 0)
        {
            SceneManager.LoadScene(LoadLevelName);
        }

        //Skip Scene (next scene set in Inspector)

        foreach (GamePadWrapper gp in ControllerWrapper.GamePads)
        {
            // The start or A button on any connected pad skips.
            if (gp.Buttons.Start == ButtonStateWrapper.Pressed || gp.Buttons.A == ButtonStateWrapper.Pressed)
            {
                SceneManager.LoadScene(SkipToName);
            }
        }


        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return))
        {
            SceneManager.LoadScene(SkipToName);
        }

        // Left, right and middle mouse buttons all skip.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
        {
            SceneManager.LoadScene(SkipToName);
        }

    }

    void OnGUI()
    {
        if (LogoTexture == null)
        {
            return;
        }

        // Draws a 400x400 box centred on screen; at 1920x1080 it starts at (760, 340). Screen
        // sizes are ints, so odd sizes round down by half a pixel.
        var rect = new Rect(Screen.width / 2 - 200, Screen.height / 2 - 200, 400, 400);

        GUI.DrawTexture(rect, LogoTexture);
    }
}
