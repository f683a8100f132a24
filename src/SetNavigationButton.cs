/*
 * Switches the left, right, up and down navigation targets of this object's Selectable between an
 * "on" and an "off" target. Each setter copies the other three directions from the current
 * navigation, replaces one, and writes the result back in Explicit mode. Start applies all four
 * setters from the toggle's initial state, and each call reads what the one before it wrote.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class SetNavigationButton : MonoBehaviour
{
    /// <summary>
    /// A direction is handled only when both its On and Off targets are assigned; otherwise that
    /// setter does nothing.
    /// </summary>
    public Selectable leftOn, leftOff, rightOn, rightOff, upOn, upOff, downOff, downOn;
    public Toggle checkerToggle;

    void Start() {
        // Replaces any value set in the Inspector with the Toggle on this object, which
        // RequireComponent guarantees.
        checkerToggle = GetComponent<Toggle>();
        SetLeftNavigation(checkerToggle.isOn);
        SetRightNavigation(checkerToggle.isOn);
        SetUpNavigation(checkerToggle.isOn);
        SetDownNavigation(checkerToggle.isOn);
    }

    public void SetLeftNavigation(bool isOn) {
        if (leftOff != null && leftOn != null) {
            Navigation customNav = new Navigation();
            Navigation defaultNav = GetComponent<Selectable>().navigation;
            // Explicit mode uses only the selectOn fields. If the old mode was Automatic, those
            // copied fields may not hold the neighbours the automatic mode chose.
            customNav.mode = Navigation.Mode.Explicit;
            customNav.selectOnDown = defaultNav.selectOnDown;
            customNav.selectOnUp = defaultNav.selectOnUp;
            if (isOn) {
                customNav.selectOnLeft = leftOn;
            } else {
                customNav.selectOnLeft = leftOff;
            }
            customNav.selectOnRight = defaultNav.selectOnRight;
            // Navigation is a struct, so the changed copy has to be assigned back to take effect.
            GetComponent<Selectable>().navigation = customNav;
        }
    }

    public void SetRightNavigation(bool isOn) {
        if (rightOff != null && rightOn != null) {
            Navigation customNav = new Navigation();
            Navigation defaultNav = GetComponent<Selectable>().navigation;
            customNav.mode = Navigation.Mode.Explicit;
            customNav.selectOnDown = defaultNav.selectOnDown;
            customNav.selectOnUp = defaultNav.selectOnUp;
            customNav.selectOnLeft = defaultNav.selectOnLeft;
            if (isOn) {
                customNav.selectOnRight = rightOn;
            } else {
                customNav.selectOnRight = rightOff;
            }
            GetComponent<Selectable>().navigation = customNav;
        }
    }

    public void SetDownNavigation(bool isOn) {
        if (downOff != null && downOn != null) {
            Navigation customNav = new Navigation();
            Navigation defaultNav = GetComponent<Selectable>().navigation;
            customNav.mode = Navigation.Mode.Explicit;
            if (isOn) {
                customNav.selectOnDown = downOn;
            } else {
                customNav.selectOnDown = downOff;
            }
            customNav.selectOnUp = defaultNav.selectOnUp;
            customNav.selectOnLeft = defaultNav.selectOnLeft;
            customNav.selectOnRight = defaultNav.selectOnRight;
            GetComponent<Selectable>().navigation = customNav;
        }
    }

    public void SetUpNavigation(bool isOn) {
        if (upOff != null && upOn != null) {
            Navigation customNav = new Navigation();
            Navigation defaultNav = GetComponent<Selectable>().navigation;
            customNav.mode = Navigation.Mode.Explicit;
            customNav.selectOnDown = defaultNav.selectOnDown;
            if (isOn) {
                customNav.selectOnUp = upOn;
            } else {
                customNav.selectOnUp = upOff;
            }
            customNav.selectOnLeft = defaultNav.selectOnLeft;
            customNav.selectOnRight = defaultNav.selectOnRight;
            GetComponent<Selectable>().navigation = customNav;
        }
    }
}
