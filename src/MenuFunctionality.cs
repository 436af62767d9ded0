/*
 * Shows or hides a UI element through its CanvasGroup. Show also tells MenuSystem which menu is
 * now open so it can hide the previous one. The tag and StartHidden decide the first state in
 * Awake.
 */
using UnityEngine;

public class MenuFunctionality : MonoBehaviour {
/*-----------------------------------
    DESCRIPTION
-----------------------------------*/

    //This Script can be attached to buttons and menus, the bool "Show/Hide" conditions are used to reveal and hide the elements

/*-----------------------------------
    VARIABLES
-----------------------------------*/
    private CanvasGroup Canvas;
    private bool Open;

    public GameObject MenuSystem;

    public bool CloseOnSecondClick;
    public bool StartHidden;

/*-----------------------------------
    METHODS
-----------------------------------*/

    void Awake(){
        Canvas = gameObject.GetComponent<CanvasGroup>();
		// Primary menus start shown unless StartHidden is set. Secondary menus always start
		// hidden.
		if (gameObject.tag == "Menu_Primary" && !StartHidden)
		{
			Show();
		}
		if (gameObject.tag == "Menu_Primary" && StartHidden)
		{
			Hide();
		}
        if (gameObject.tag == "Menu_Secondary"){
            Hide();
		}
    }

    public void Show(){
        if(!Open){
            Open=true;
			// Hide sends nothing back to MenuSystem, so only Show changes which menu it tracks.
			MenuSystem.SendMessage("DisplayMenu",this.gameObject.name);
            Canvas.alpha = 1;
            Canvas.interactable = true;
            Canvas.blocksRaycasts = true;
        }
        else if(Open && CloseOnSecondClick){
            Hide();
        }
    }

    public void Hide(){
            Open=false;
            Canvas.alpha = 0;
            Canvas.interactable = false;
            Canvas.blocksRaycasts = false;
    }

    void Update(){
    }

}
