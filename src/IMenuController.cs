using UnityEngine;

/// <summary>
/// A menu that UIInteraction can open, with the object the EventSystem selects first.
/// </summary>
public interface IMenuController
{
    GameObject GetFirstSelected();

    void PressButton();

    void SelectObject(GameObject selectedObject);
}
