/*
 * Tracks which menu is shown. When a MenuFunctionality reports a newly shown menu, it hides the
 * last one. Menus pairs a name with its GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menus
{
    public string Name;
    public GameObject Menu;

    public Menus(string menuName, GameObject go_Menu)
    {
        Name = menuName;
        Menu = go_Menu;
    }
}

public class MenuSystem : MonoBehaviour
{
    public GameObject MainMenu;
    public GameObject ChooseNameMenu;
    public GameObject SubMenu1;
    public GameObject SubMenu2;
    public GameObject SubMenu3;
    public GameObject SubMenu4;
    public GameObject SubMenu5;
    public GameObject SubMenu6;
    
    private string sCurrentDisplayedMenu;

    /// <summary>
    /// Only SubMenu1 to SubMenu6 are added, so DisplayMenu can hide only those six. MainMenu and
    /// ChooseNameMenu are not looked up here.
    /// </summary>
    List<Menus> menuslist = new List<Menus>();

	// Use this for initialization
	void Start()
    {
        menuslist.Add(new Menus(SubMenu1.name, SubMenu1));
        menuslist.Add(new Menus(SubMenu2.name, SubMenu2));
        menuslist.Add(new Menus(SubMenu3.name, SubMenu3));
        menuslist.Add(new Menus(SubMenu4.name, SubMenu4));
        menuslist.Add(new Menus(SubMenu5.name, SubMenu5));
        menuslist.Add(new Menus(SubMenu6.name, SubMenu6));

		// Start needs a live object with that exact name that has a MenuFunctionality on it.
		GameObject ChooseName = GameObject.Find("ChooseNameScreen_Canvas");
		ChooseName.GetComponent<MenuFunctionality>().Hide();

	}

    /// <summary>
    /// Menus are matched by GameObject name. sCurrentDisplayedMenu starts null, so the first call
    /// hides nothing. After "SubMenu1" then "SubMenu2", SubMenu1 gets a Hide message.
    /// </summary>
    void DisplayMenu(string displayedmenu)
    {
        if (displayedmenu == sCurrentDisplayedMenu)
        {
            return;
        }
        if (displayedmenu != sCurrentDisplayedMenu)
        {
            for (int i = 0; i < menuslist.Count; i++)
            {
                if (menuslist[i].Name == sCurrentDisplayedMenu)
                {            
                    menuslist[i].Menu.SendMessage("Hide");
                }
            }
            // The record changes even when the new menu is not in the list.
            sCurrentDisplayedMenu = displayedmenu;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
	}

    void QuitGame()
    {
        Application.Quit();
    }


}
