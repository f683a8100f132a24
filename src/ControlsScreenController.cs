/*
 * Menu controller whose only working member returns the serialized firstSelected object; its other
 * hooks do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ControlsScreenController : MonoBehaviour, IMenuController
{

    [SerializeField] GameObject firstSelected = null;

    public void SelectObject(GameObject selectedObject)
    {
    }

    public void PressButton()
    {
    }

    public GameObject GetFirstSelected()
    {
        return firstSelected;
    }
}
