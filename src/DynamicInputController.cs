using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Rewired;
using UnityEngine;

/// <summary>
/// Switches the Rewired map categories, binds and unbinds handlers to button presses of player 0,
/// vibrates the pad and fills button placeholders such as [Interact] in text with the binding of
/// the controller last used.
/// </summary>
public class DynamicInputController : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // Object setup
    // ------------------------------------------------------------------------
    private static DynamicInputController _inputController;
    public static DynamicInputController InputController
    {
        get
        {
            return _inputController;
        }
    }

    // Rewired player
    private Player player;

    // A placeholder is an action name in square brackets, e.g. "Press [Interact] to talk"
    private static readonly Regex placeholderPattern = new Regex(@"\[(\w+)\]");

    private void Awake()
    {
        if (_inputController != null && _inputController != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _inputController = this;
        }
        player = ReInput.players.GetPlayer(0);
    }

    // ------------------------------------------------------------------------
    // Input maps
    // ------------------------------------------------------------------------

    // Turns every map of the category on or off, on all controllers
    public void EnableDisableInput(InputMap inputMap, bool enabled)
    {
        player.controllers.maps.SetMapsEnabled(enabled, inputMap.ToString());
    }

    // Same as EnableDisableInput after a wait in scaled time; run it with StartCoroutine
    public IEnumerator EnableDisableInputAfterTime(InputMap inputMap, bool enabled, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        EnableDisableInput(inputMap, enabled);
    }

    // ------------------------------------------------------------------------
    // Input events
    // ------------------------------------------------------------------------

    // The handler runs each time the action's button is pressed while its map is enabled
    public void AddEventToInput(string actionName, Action<InputActionEventData> inputEvent)
    {
        player.AddInputEventDelegate(inputEvent, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, actionName);
    }

    // Removes a handler added with AddEventToInput for the same action
    public void RemoveEventFromInput(string actionName, Action<InputActionEventData> inputEvent)
    {
        player.RemoveInputEventDelegate(inputEvent, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, actionName);
    }

    // ------------------------------------------------------------------------
    // Vibration
    // ------------------------------------------------------------------------

    // Vibrates both motors of the pad, only when a pad is the controller last used
    public void VibrateController(float strength, float seconds)
    {
        Joystick joystick = player.controllers.GetLastActiveController() as Joystick;
        if (joystick == null)
        {
            return;
        }
        for (int motor = 0; motor < joystick.vibrationMotorCount; motor++)
        {
            joystick.SetVibration(motor, strength, seconds);
        }
    }

    // ------------------------------------------------------------------------
    // Button placeholders
    // ------------------------------------------------------------------------

    // Replaces each [ActionName] in the text with the key or button bound to that action on the
    // controller last used; brackets around anything that is not an action are left alone
    public string processDialogueTextForInputButtons(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        return placeholderPattern.Replace(text, match =>
        {
            string actionName = match.Groups[1].Value;
            if (ReInput.mapping.GetAction(actionName) == null)
            {
                return match.Value;
            }
            return GetButtonName(actionName);
        });
    }

    // The name of the key, mouse button or pad button bound to the action, picked the same way
    // SetupButtonGlyph picks its glyph
    private string GetButtonName(string actionName)
    {
        Controller controller = player.controllers.GetLastActiveController();
        if (controller == null)
        {
            if (player.controllers.joystickCount > 0)
            {
                controller = player.controllers.Joysticks[0];
            }
            else
            {
                controller = player.controllers.Keyboard;
            }
        }

        ActionElementMap actionElementMap;

        if (controller.type == ControllerType.Joystick)
        {
            actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(controller, actionName, false);
            if (actionElementMap != null)
            {
                // Known pads use the button names of their own glyph table
                string controllerGUID = (controller as Joystick).hardwareTypeGuid.ToString().Trim();
                Dictionary<int, string> actionToName;
                string imageName;
                if (InputGlyphLookup.controllers.TryGetValue(controllerGUID, out actionToName)
                    && actionToName.TryGetValue(actionElementMap.elementIdentifierId, out imageName))
                {
                    return imageName.Replace("_button", "");
                }
                return actionElementMap.elementIdentifierName;
            }
        }

        if (controller.type == ControllerType.Mouse)
        {
            actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(player.controllers.Mouse, actionName, false);
            if (actionElementMap != null)
            {
                return actionElementMap.elementIdentifierName;
            }
        }

        // On the keyboard, Interact and Melee share the InteractMelee key
        string keyboardAction = actionName;
        if (actionName.Equals("Interact") || actionName.Equals("Melee"))
        {
            keyboardAction = "InteractMelee";
        }
        actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(player.controllers.Keyboard, keyboardAction, false);
        if (actionElementMap != null)
        {
            return actionElementMap.elementIdentifierName;
        }

        // Actions with only a mouse binding, such as MouseInteract
        actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(player.controllers.Mouse, actionName, false);
        if (actionElementMap != null)
        {
            return actionElementMap.elementIdentifierName;
        }

        return actionName;
    }
}
