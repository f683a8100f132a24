/*
 * Pause menu controller whose GetFirstSelected returns the inspector-assigned firstSelected, which
 * may be null; its selection, navigation and press hooks are empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenuController : MonoBehaviour, IMenuController
{

    [SerializeField] GameObject firstSelected = null;

    public void ChangeSelection(Vector2 direction)
    {
    }

    public GameObject GetFirstSelected()
    {
        return firstSelected;
    }

    public void PressButton()
    {
    }

    public void SelectObject(GameObject selectedObject)
    {
    }
}
