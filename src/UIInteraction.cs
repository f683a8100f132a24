using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

/// <summary>
/// Opens and closes the pause menu and the menus reached from it (journal, inventory, settings,
/// controls). The game is paused while any of them is open, and the controller focus goes to the
/// open menu's first selected object.
/// </summary>
public class UIInteraction : MonoBehaviour
{
    public GameObject pauseMenu; //pause screen, opened and closed by TogglePauseScreen
    public List<GameObject> menus = new List<GameObject>(); //menus opened from the pause screen buttons
    public EventSystem eventSystem; //EventSystem.current when left empty

    void Start()
    {
        if (eventSystem == null)
        {
            eventSystem = EventSystem.current;
        }

        // Registered here and not in Awake, so the input controller's singleton is already set.
        // Scene1_Storypoints removes and re-adds these two during the journal tutorial.
        DynamicInputController.InputController.AddEventToInput("TogglePauseScreen", OnTogglePauseScreen);
        DynamicInputController.InputController.AddEventToInput("CloseMenus", OnCloseMenus);
    }

    private void OnDestroy()
    {
        // Rewired outlives the scene, and the input controller may be destroyed before this, so
        // the handlers are removed from the player itself
        Player player = ReInput.players.GetPlayer(0);
        player.RemoveInputEventDelegate(OnTogglePauseScreen);
        player.RemoveInputEventDelegate(OnCloseMenus);
    }

    public void OnTogglePauseScreen(InputActionEventData data)
    {
        // Any open menu closes back to the game; otherwise the pause screen opens.
        if (IsAnyMenuOpen())
        {
            CloseMenus();
        }
        else
        {
            OpenMenu(pauseMenu);
        }
    }

    public void OnCloseMenus(InputActionEventData data)
    {
        CloseMenus();
    }

    /// <summary>
    /// Used by the pause screen buttons (and the menus' back buttons with the pause screen): shows
    /// this menu alone, keeps the game paused and selects the menu's first selected object.
    /// </summary>
    public void OpenMenu(GameObject menu)
    {
        if (menu == null)
        {
            Debug.LogWarning("No menu given to open");
            return;
        }

        // The other menus are closed first, so only one menu is open at a time.
        if (pauseMenu != null && pauseMenu != menu)
        {
            pauseMenu.SetActive(false);
        }
        foreach (GameObject other in menus)
        {
            if (other != null && other != menu)
            {
                other.SetActive(false);
            }
        }

        menu.SetActive(true);
        Time.timeScale = 0f;
        SelectFirst(menu);
    }

    /// <summary>
    /// Closes the pause screen and every menu opened from it, clears the selection and unpauses.
    /// </summary>
    public void CloseMenus()
    {
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(false);
        }
        foreach (GameObject menu in menus)
        {
            if (menu != null)
            {
                menu.SetActive(false);
            }
        }

        if (eventSystem != null)
        {
            eventSystem.SetSelectedGameObject(null);
        }
        Time.timeScale = 1f;
    }

    private bool IsAnyMenuOpen()
    {
        if (pauseMenu != null && pauseMenu.activeSelf)
        {
            return true;
        }
        foreach (GameObject menu in menus)
        {
            if (menu != null && menu.activeSelf)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Selects the menu's IMenuController.GetFirstSelected; a menu without one (the inventory
    /// may leave it empty) falls back to the first selectable under it.
    /// </summary>
    private void SelectFirst(GameObject menu)
    {
        if (eventSystem == null)
        {
            return;
        }

        GameObject first = null;
        IMenuController menuController = menu.GetComponent<IMenuController>();
        if (menuController != null)
        {
            first = menuController.GetFirstSelected();
        }
        if (first == null)
        {
            Selectable selectable = menu.GetComponentInChildren<Selectable>();
            if (selectable != null)
            {
                first = selectable.gameObject;
            }
        }
        eventSystem.SetSelectedGameObject(first);
    }
}
