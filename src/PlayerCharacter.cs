using Rewired;
using UnityEngine;
using Yarn.Unity;

/// <summary>
/// Lets Luna talk: on Interact, the NPC whose dialogue alert is showing starts its talkToNode.
/// </summary>
public class PlayerCharacter : MonoBehaviour
{
    public DialogueRunner dialogueRunner;

    // The trigger that shows the dialogue alert over the NPC in reach
    public PlayerAlertTrigger alertTrigger;

    void Start()
    {
        if (dialogueRunner == null)
        {
            dialogueRunner = FindObjectOfType<DialogueRunner>();
        }

        if (alertTrigger == null)
        {
            // The alert trigger that points at this script
            foreach (PlayerAlertTrigger trigger in FindObjectsOfType<PlayerAlertTrigger>())
            {
                if (trigger.pcScript == this)
                {
                    alertTrigger = trigger;
                }
            }
        }

        if (dialogueRunner == null || alertTrigger == null)
        {
            Debug.LogWarning("PlayerCharacter needs a dialogue runner and an alert trigger");
        }

        DynamicInputController.InputController.AddEventToInput("Interact", OnInteract);
    }

    private void OnDestroy()
    {
        // Rewired outlives the scene, so the handler must not stay bound to a destroyed object
        ReInput.players.GetPlayer(0).RemoveInputEventDelegate(OnInteract);
    }

    public void OnInteract(InputActionEventData data)
    {
        TalkToNPCInReach();
    }

    // The NPC the dialogue alert is showing over, if it has something to say
    public NPC GetNPCInReach()
    {
        if (alertTrigger == null || string.IsNullOrEmpty(alertTrigger.currentlyHoveringOver))
        {
            return null;
        }

        foreach (NPC npc in FindObjectsOfType<NPC>())
        {
            if (npc.gameObject.name == alertTrigger.currentlyHoveringOver && !string.IsNullOrEmpty(npc.talkToNode))
            {
                return npc;
            }
        }
        return null;
    }

    // Starts the NPC's node when nothing else is being said; true when a dialogue was started
    public bool TalkToNPCInReach()
    {
        if (dialogueRunner == null || dialogueRunner.IsDialogueRunning)
        {
            return false;
        }

        NPC npc = GetNPCInReach();
        if (npc == null)
        {
            return false;
        }

        // The story may have turned the Dialogue map off, and the talk goes on with ContinueDialogue
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, true);
        dialogueRunner.StartDialogue(npc.talkToNode);
        return true;
    }
}
