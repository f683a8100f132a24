/*
 * Picks a sprite showing the input bound to an action for Rewired player 0 and assigns it to a
 * sibling Image or SpriteRenderer. The controller is resolved once in Start, after Awake has
 * fetched the player, so the glyph does not follow later controller changes. Joystick glyph names
 * come from a lookup keyed by hardware GUID and element id; keyboard glyph names come from the
 * bound element's name.
 */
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
        Controller controller = player.controllers.GetLastActiveController();
        print("last active controller: " + controller);
        // With no last active controller, the first joystick is preferred, otherwise the keyboard;
        // the mouse is then mapped to the keyboard so mouse users see keyboard glyphs.
        if(controller == null)
        {
            if(player.controllers.joystickCount > 0)
            {
                controller = player.controllers.Joysticks[0];
            } else
            {
                controller = player.controllers.Keyboard;
            }
        }
        if (controller == player.controllers.Mouse)
        {
            controller = player.controllers.Keyboard;
        }

        ActionElementMap actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(controller, action, false);

        string imageName = "";

        print(">> controller: " + controller);

        if (controller != player.controllers.Keyboard)
        {
            int elementId = actionElementMap.elementIdentifierId;

            string controllerGUID = (controller as Joystick).hardwareTypeGuid.ToString().Trim();

            Dictionary<int, string> actionToName;
            InputGlyphLookup.controllers.TryGetValue(controllerGUID, out actionToName);
            if (actionToName != null)
            {
                imageName = actionToName[elementId];
            }
            else
            {
                Debug.LogWarning("Controller not supported");
                imageName = "A_button";
            }
        } else
        {
            // On keyboard, Interact and Melee share one combined action, so the map lookup is
            // redone with that name.
            if (action.Equals("Interact") || action.Equals("Melee"))
            {
                action = "InteractMelee";
            }
            actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(controller, action, false);
            imageName = actionElementMap.elementIdentifierName + "_button";
        }

        print("imageName: " + imageName);
        if(gameObject.GetComponent<Image>() != null)
        {
            // Path example: imageName A_button and type dark load InputButtons/A_button-dark.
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
