/*
 * Keeps the menus found among its children and a stack of opened menus, with the last entry as the
 * current menu. showMenu looks up a menu by name without regard to case, records who opened it for
 * back navigation, moves it to the top of the stack and pops it up. hideMenu removes a menu from
 * the stack and pops it down. The static helpers work through self, which Awake sets, and return
 * early or false when no manager exists. The message box helpers fill the shared "moo_messagebox"
 * menu before showing it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MooManager : MonoBehaviour {
    public static MooManager self;
    /// <summary>
    /// Awake appends the menus on the direct children to whatever entries the inspector already
    /// holds.
    /// </summary>
    public List<MooMenu> menuList;
    public List<MooMenu> menuStack = new List<MooMenu>();

    /// <summary>
    /// True when a known menu that is open (not down) asks to hide the HUD.
    /// </summary>
    public static bool hideHUD
    {
        get
        {
            if (self == null) { return false; }

            for (int i = 0; i < self.menuList.Count; i++)
            {
                if (self.menuList[i] != null)
                {
                    if (self.menuList[i].hideHUD && self.menuList[i].state != MooMenu.stateType.state_down) { return true; }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// The top of the stack, or null when the stack is empty.
    /// </summary>
    public MooMenu currentMenu
    {
        get
        {
            if (menuStack != null && menuStack.Count > 0)
            {
                return menuStack[menuStack.Count - 1];
            }
            return null;
        }
    }

    void Awake()
    {
        self = this;

        foreach (Transform child in this.transform)
        {
            MooMenu tMenu = child.GetComponent<MooMenu>();
            if (tMenu != null)
            {
                menuList.Add(tMenu);
            }
        }
    }

    void Update()
    {
    }

    public void messageBoxOK(string inTitle, string inBody, Moo_MessageBox.okFunction inOKFunction, string oktext, string optionalOK = "empty")
    {
        Moo_MessageBox moobox = getMenu("moo_messagebox") as Moo_MessageBox;
        moobox.prepareOKBox(inTitle, inBody, inOKFunction, oktext, optionalOK);

        showMenu("moo_messagebox");
    }

    public void messageBoxYesNo(string inTitle, string inBody, Moo_MessageBox.okFunction inNoFunction, string noText, Moo_MessageBox.okFunction inYesFunction, string yesText, string optionalNo = "empty", string optionalYes = "empty")
    {
        Moo_MessageBox moobox = getMenu("moo_messagebox") as Moo_MessageBox;
        moobox.prepareYesNoBox(inTitle, inBody, inNoFunction, noText, inYesFunction, yesText, optionalNo, optionalYes);

        showMenu("moo_messagebox");
    }

    public static void show(string menuName)
    {
        if (self == null)
        {
            Debug.Log("MooManager not loaded yet...");
            return;
        }
        self.showMenu(menuName);
    }

    /// <summary>
    /// True when any menu on the stack that is not an overlay is popping up or fully up.
    /// </summary>
    public static bool activeMenus
    {
        get
        {
            if (self == null) { return false; }
            foreach (var M in self.menuStack)
            {
                if (M.state == MooMenu.stateType.popping_up || M.state == MooMenu.stateType.state_up)
                {
                    if (!M.isOverlay)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public string getCurrentMenuName()
    {
        if (currentMenu != null)
        {
            return currentMenu.name.ToLower();
        }

        return string.Empty;
    }


    /// <summary>
    /// Matches names without regard to case. With duplicates the last match wins and a message is
    /// logged; with no match it returns null.
    /// </summary>
    public MooMenu getMenu(string menuName)
    {
        MooMenu foundMenu = null;
        foreach (MooMenu menu in menuList)
        {
            if (menu != null)
            {
                if (menu.name.ToLower() == menuName.ToLower())
                {
                    if (foundMenu != null)
                    {
                        Debug.Log("getMenu multiple matches: " + menu.name);
                    }
                    foundMenu = menu;
                }
            }
            else
            {
                Debug.Log("there's a null menu in your menu list thingie");
            }
        }

        if (foundMenu != null)
        {
            return foundMenu;
        }

        Debug.Log("No such menu: " + menuName);
        return null;
    }

    /// <summary>
    /// Goes back to the opener with isReturningFromBackButton set, so that menu's own lastOpenedBy
    /// is not replaced by the menu just left. Without an opener it falls back to "moo_intro".
    /// </summary>
    public void showLastMenu()
    {
        if (currentMenu != null && currentMenu.lastOpenedBy != string.Empty)
        {
            showMenu(currentMenu.lastOpenedBy, true);
        }
        else
        {
            Debug.LogError("overriding to intro menu");
            show("moo_intro");
        }
    }

    public void showMenu(string menuName, bool isReturningFromBackButton = false, string overridePrevious = "")
    {
        string previousMenu = string.Empty;
        if (currentMenu != null)
        {
            previousMenu = currentMenu.name;
        }

        // Without an override, the opener is the current top menu, or the empty string when the
        // stack is empty. That empty string later makes showLastMenu fall back to the intro.
        if (overridePrevious != string.Empty)
        {
            previousMenu = overridePrevious;
        }

        MooMenu menu = getMenu(menuName);
        if (menu != null)
        {
            showMenu(menu, isReturningFromBackButton, previousMenu);
        }
        else
        {
            Debug.Log("No such menu: " + menuName);
        }
    }

    void showMenu(MooMenu inMenu, bool isReturningFromBackButton = false, string inPreviousMenu = "")
    {
        if (inMenu != null)
        {
            if (currentMenu != inMenu)
            {
                // A menu with hideOthers removes the current top menu from the stack and pops it
                // down.
                if (inMenu.hideOthers)
                {
                    hideMenu(currentMenu);
                }
            }

            // A menu already on the stack is taken off first, so the Add below leaves it only
            // once, at the top.
            if (menuStack.Contains(inMenu))
            {
                hideMenu(inMenu);
            }

            menuStack.Add(inMenu);

            if (!isReturningFromBackButton && inPreviousMenu != null)
            {
                inMenu.lastOpenedBy = inPreviousMenu;
            }


            inMenu.set_popped_by_manager();
            // A menu that is still active is popped down before popUp, so its pop-up runs again
            // from the start.
            if (inMenu.gameObject.activeSelf)
            {
                Debug.Log("toggling menu off... " + inMenu);
                inMenu.popDown(true);
            }
            inMenu.popUp();
        }
        else
        {
            Debug.Log("showMenu() - null menu");
        }
    }

    public static void hideEverything()
    {
        clearEverything();
    }
    public static void hideAllMenus()
    {
        clearEverything();
    }
    /// <summary>
    /// Hides every known menu, which also takes each of them off the stack; hideEverything and
    /// hideAllMenus only call this.
    /// </summary>
    public static void clearEverything()
    {
        if (self != null)
        {
            foreach (MooMenu menu in self.menuList)
            {
                self.hideMenu(menu);
            }
        }
    }

    /// <summary>
    /// Removing the menu from the stack comes first, so currentMenu no longer returns it while it
    /// pops down.
    /// </summary>
    public void hideMenu(MooMenu inMenu)
    {
        if (inMenu != null)
        {
            if (menuStack.Contains(inMenu))
            {
                menuStack.Remove(inMenu);
            }

            inMenu.popDown(true);
        }
    }

    public static void menu_did_close(MooMenu inMenu)
    {
    }



}
