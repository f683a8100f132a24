using UnityEngine;
using Yarn.Unity;

// New class which detects when the player is inside a target trigger and starts the dialogue alert UI element
public class PlayerAlertTrigger : MonoBehaviour
{
    public GameObject dialogueAlert;
    public Animator anim;
    public Dialogue_CustomUtils utilScript;
    public PlayerCharacter pcScript;

    public string currentlyHoveringOver;
    

    // Start is called before the first frame update
    void Start()
    {
        dialogueAlert.SetActive(false);
    }

    /// <summary>
    /// Runs every physics step while overlapping, so it also catches NPCs that become talkable or
    /// stop moving after they entered.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col)
    {        
        // Only use NPC's and only if there's not already an alert active on an object
        if (col.gameObject.GetComponent<NPC>() != null &&  string.IsNullOrEmpty(currentlyHoveringOver))
        {
            // If the Npc has a non-empty string on which node / character they speak next, they're considered interactable
            int isTalkingCharacter;
            if (string.IsNullOrEmpty(col.gameObject.GetComponent<NPC>().talkToNode))
            {
                isTalkingCharacter = 0;
            }
            else
            {
                isTalkingCharacter = 1;
            }

            // Boolean to check if the object uses the Follower script -> interactable
            bool isFollower =  (col.gameObject.GetComponent<Follower>() != null) ? true : false;

            // Boolean to prevent currently moving NPCs from being able to be ineracted with
            bool followerIsMoving = false;

            // Only show alert if the object is "interactable" -> speaker or follower
            if (isTalkingCharacter != 0)
            {
                // Check to make sure the character isn't currently moving
                if (isFollower && col.gameObject.GetComponent<Follower>().enabled)
                {
                    followerIsMoving = col.gameObject.GetComponent<Follower>().isMoving();
                }
                
                // Final moment checls to show the Dialogue Alert
                if (!followerIsMoving && !utilScript.dialogueAlertDisabled)
                {
                    // The alert is moved onto the NPC before it is shown, so it never appears at
                    // its old position.
                    utilScript.spawnDialogueAlert(col.gameObject.name);

                    dialogueAlert.SetActive(true);
                    currentlyHoveringOver = col.gameObject.name;
                }
            }           
        }        
    }
    private void OnTriggerExit2D(Collider2D col)
    {
        // Only turn it off if it's X object
        if (col.gameObject.name == currentlyHoveringOver)
        {            
            dialogueAlert.SetActive(false);            
            currentlyHoveringOver = null;
        }
    }
}
