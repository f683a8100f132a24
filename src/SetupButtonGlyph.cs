using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class SetupButtonGlyph : MonoBehaviour
{
    public string type;
    public string action;

    //Rewired player
    private Player player;

    private void Awake()
    {
        player = ReInput.players.GetPlayer(0);
    }

    private void Start()
    {
        // Falls back to the first joystick, then the keyboard, when no controller has been used
        // yet, so a prompt is always chosen.
        Controller controllerType = player.controllers.GetLastActiveController();
        print("last active controller: " + controllerType);
        if(controllerType == null)
        {
            if(player.controllers.joystickCount > 0)
            {
                controllerType = player.controllers.Joysticks[0];
            } else
            {
                controllerType = player.controllers.Keyboard;
            }
        }
        // Mouse bindings have no glyphs of their own, so mouse users are shown the keyboard
        // prompts.
        if (controllerType == player.controllers.Mouse)
        {
            controllerType = player.controllers.Keyboard;
        }

        ActionElementMap actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(controllerType, action, false);

        string imageName = "";

        print(">> controller: " + controllerType);

        // Joysticks are looked up by hardware type GUID and the bound element id, so different
        // pads with the same layout share one glyph table.
        if (controllerType != player.controllers.Keyboard)
        {
            int actionId = actionElementMap.elementIdentifierId;

            string controllerGUID = (controllerType as Joystick).hardwareTypeGuid.ToString().Trim();

            Dictionary<int, string> actionToName;
            InputGlyphLookup.controllers.TryGetValue(controllerGUID, out actionToName);
            if (actionToName != null)
            {
                imageName = actionToName[actionId];
            }
            else
            {
                Debug.LogWarning("Controller not supported");
                imageName = "A_button";
            }
        } else
        {
            // On the keyboard, Interact and Melee share a single binding, so both are looked up
            // under the combined action name.
            if (action.Equals("Interact") || action.Equals("Melee"))
            {
                action = "InteractMelee";
            }
            actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(controllerType, action, false);
            imageName = actionElementMap.elementIdentifierName + "_button";
        }

        print("imageName: " + imageName);
        if(gameObject.GetComponent<Image>() != null)
        {
            // The sprite path is built from the button and style, e.g. imageName "A_button" with
            // type "dark" loads "InputButtons/A_button-dark".
            GetComponent<Image>().sprite = Resources.Load<Sprite>("InputButtons/" + (imageName) + '-' + type);
        } else if(gameObject.GetComponent<SpriteRenderer>() != null)
        {
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("InputButtons/" + (imageName) + '-' + type);
        } else
        {
            Debug.LogWarning("No image/spriterenderer component attached to " + gameObject.name);
        }


    }
}
