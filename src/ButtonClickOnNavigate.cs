using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//when buttons are selected, call their onClick invoke
[RequireComponent(typeof(Button))]
public class ButtonClickOnNavigate : MonoBehaviour, ISelectHandler
{
    /// <summary>
    /// Selecting the button by keyboard or gamepad navigation fires its click immediately, so
    /// moving onto a tab opens it.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        gameObject.GetComponent<Button>().onClick.Invoke();
    }
}
