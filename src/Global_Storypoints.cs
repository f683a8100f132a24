/*
 * Starts the given Yarn node on the assigned DialogueRunner.
 */
using Yarn.Unity;
using UnityEngine;

public class Global_Storypoints : MonoBehaviour
{
    public DialogueRunner dialogueRunner;

    public void RunDialogue(string dialogueNode){
        dialogueRunner.StartDialogue(dialogueNode);
    }
}
