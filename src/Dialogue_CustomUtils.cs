using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using TMPro;
using Cinemachine;
using UnityEngine.UI;

// Masterclass for handling dialogue interactions
public class Dialogue_CustomUtils : MonoBehaviour
{


    // ------------------------------------------------------------------------
    // Dialogue Option Handlers: Keyboard, D-Pad, On-Screen Button
    // ------------------------------------------------------------------------

    // Variables
    public int currentOptionSelected = 0;
    /// <summary>
    /// Option index 0 is the default choice; the number counted as available is taken from how many
    /// options are active.
    /// </summary>
    public GameObject[] options;
    public bool noPause = true;
    /// <summary>
    /// Passed through to the button handler as a wait time but never read there.
    /// </summary>
    private float timeToWaitOption = 0.5f;
    private float timeToWaitContinueButton = 1f;
    

    // Number of options available to swap between
    private int totalNumberofOptionsAvailable;

    // Parent object for all text containers
    public GameObject masterTextObject;

    // Parent object for all text containers w/ a button in it
    public GameObject dialogueBubble;

    // For when dialogue bubbles are present instead of the set UI
    public Text speechBubbleText;

    // Hanle interactions via Rewired
    private Rewired.Player player;
    public GameObject dialogueAlert;
    public bool dialogueAlertDisabled;

    // Blocks the continue input while the continue button is hidden
    public bool buttonsAreDisabled;

    // Dialogue UI that receives line completion
    public Yarn.Unity.DialogueUI dialogueRunner;

    // Holds the option toggle buttons
    public GameObject toggleButtonContainer;

    private void Awake()
    {        
        // Input comes from Rewired player 0 and is subscribed in Awake, then removed in OnDestroy
        // to match.
        player = Rewired.ReInput.players.GetPlayer(0);
        player.AddInputEventDelegate(OnContinueDialogue, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "ContinueDialogue");
        player.AddInputEventDelegate(OnToggleLeft, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "ToggleLeft");
        player.AddInputEventDelegate(OnToggleRight, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "ToggleRight");
    }

    // Use this for initialization
    void Start()
    {
        currentOptionSelected = 0;
        totalNumberofOptionsAvailable = options.Length;
        dialogueAlertDisabled = false;
        

    }

    private void OnDestroy()
    {        
        player.RemoveInputEventDelegate(OnContinueDialogue);
        player.RemoveInputEventDelegate(OnToggleLeft);
        player.RemoveInputEventDelegate(OnToggleRight);
    }

    public void OnContinueDialogue(Rewired.InputActionEventData data)
    {
        ContinueDialogue();
    }

    public void ContinueDialogue()
    {
        if (!buttonsAreDisabled)
        {
            // While buttonsAreDisabled is set, continue presses are dropped rather than queued.
            handleDialogueButtonPress("CONTINUE", timeToWaitContinueButton);            
        }  
        
    }
    public  void OnToggleRight(Rewired.InputActionEventData data)
    {
        // The on-screen toggle button's interactable flag also gates the Rewired input for the
        // same direction.
        if (toggleRightButton.interactable)
        {
            toggleRight();
        }
    }

    public  void OnToggleLeft(Rewired.InputActionEventData data)
    {
        if (toggleLeftButton.interactable)
        {
            toggleLeft();
        }
    }


    /// <summary>
    /// Counts options active in the hierarchy; this is called before setOptionsActive hides all but
    /// the first, so the count reflects what the line activated.
    /// </summary>
    void updateNumberOfOptionsAvailable()
    {
        totalNumberofOptionsAvailable = 0;
        for (int i = 0; i < options.Length; i++)
        {


            if (options[i].activeInHierarchy)
            {

                totalNumberofOptionsAvailable++;
            }
        }

        // The toggle buttons are only ever turned on here, never off.
        if (totalNumberofOptionsAvailable > 0)
        {
            int count = toggleButtonContainer.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                toggleButtonContainer.transform.GetChild(i).gameObject.SetActive(true);

            }
        }
    }

    /// <summary>
    /// Sets the options active when dialogue begins, only shows the default choice
    /// </summary>
    void setOptionsActive()
    {

        for (int i = 0; i < options.Length; i++)
        {

            // Index 0 is left as it was, so it is not forced active.
            if (i > 0)
            {
                options[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Iterates through the dialogue objects and sets one active and the rest inactive
    /// </summary>
    /// <param name="x">Index of the option to show</param>
    void setOptionActive(int x)

    {

        // Only the first totalNumberofOptionsAvailable entries are touched, so options beyond that
        // count keep whatever state they had.
        for (int i = 0; i < totalNumberofOptionsAvailable; i++)
        {
            if (i == x)
            {
                options[i].SetActive(true);

            }
            else
            {
                options[i].SetActive(false);
            }
        }

    }

    // Sets all text containers to be inactive, used before setting an active one
    public void setAllContainersInactive()
    {
        for (int i = 0; i < textContainers.Length; i++)
        {
            textContainers[i].gameObject.SetActive(false);
        }
    }

    private string cleanDialogueTextString()
    {
        string targetCharacter = null;

        // Clean the string and check for alternate text containers that ar enot the master
        var splitString = masterTextObject.GetComponent<Text>().text.Split(new char[] { ':' }, 2);

        // Set the master text object string to have the correct INPUT button
        if (splitString.Length > 1)
        {
            targetCharacter = splitString[0];
            string processedDialogueString = DynamicInputController.InputController.processDialogueTextForInputButtons(splitString[1]);
            masterTextObject.GetComponent<Text>().text = processedDialogueString;
        }

        return targetCharacter;

    }

    // Returns false if it's not using the master text object
    private bool setupAlternativeDialogueContainers(string textObjectName, string newText)
    {
        bool usingMasterTextObject = true;
        //Handle container outside of the master
        for (int i = 0; i < textObjects.Length; i++)
        {
            if (textObjectName == textObjects[i].name)
            {
                textObjects[i].gameObject.SetActive(true);                
                // Matching is by GameObject name against the speaker prefix, and every unmatched
                // container is hidden.
                textObjects[i].text = newText;
                textContainers[i].SetActive(true);
                usingMasterTextObject = false;
            }
            else
            {
                textObjects[i].gameObject.SetActive(false);
                textContainers[i].SetActive(false);
            }

        }

        return usingMasterTextObject;
    }

    public void setAllTextInactive()
    {
        for (int i = 0; i < textObjects.Length; i++)
        {
            textObjects[i].gameObject.SetActive(false);
        }
    }

    private void handleDialogueButtonPress(string direction, float timeToWait)
    {
        //--------------------
        //CONTINUE
        //--------------------
        if (direction == "CONTINUE")
        {
            // No options, clicking just continues
            if (!optionTracker.activeInHierarchy)
            {
                dialogueRunner.MarkLineComplete();
            }
            // Can onlny click when an option is interactable, marked true by swap buttons
            // Toggles the interactable back off so the other swap button can become interactable
            else
            {
                // Swap the button to be interactable and invoke the currently focused dialogue option
                options[currentOptionSelected].GetComponent<Button>().interactable = true;
                options[currentOptionSelected].GetComponent<Button>().onClick.Invoke();
                options[currentOptionSelected].GetComponent<Button>().interactable = false;

                // Revert to No option for next time
                currentOptionSelected = 0;

            }
        }
        if (direction == "RIGHT")
        {
            currentOptionSelected++;
            // Go back to start on option options
            if (currentOptionSelected >= totalNumberofOptionsAvailable)
            {
                // Wraps around: with 3 options, going right from index 2 returns to 0.
                currentOptionSelected = 0;
                setOptionActive(currentOptionSelected);                

            }
            // Iterate through option options
            else
            {
                setOptionActive(currentOptionSelected);                
            }


        }
        if (direction == "LEFT")
        {
            currentOptionSelected--;
            // Go to end of option options
            if (currentOptionSelected < 0)
            {
                // Going left from 0 wraps to the last option; with no options available this gives
                // -1, which setOptionActive treats as hiding all of them.
                currentOptionSelected = (totalNumberofOptionsAvailable - 1);
                setOptionActive(currentOptionSelected);

            }
            // Iterate through option options
            else
            {
                setOptionActive(currentOptionSelected);
                
            }
        }        
    }

    public void delayContinueButton()
    {
        // Continue input is blocked for the same second the button is hidden.
        buttonsAreDisabled = true;
        continueButton.gameObject.SetActive(false);
        StartCoroutine(showContinueButtonAfterDelay(1f));
    }

    IEnumerator showContinueButtonAfterDelay(float delay)
    {

        // Uses real time so the delay still ends while the game is paused with timeScale at 0.
        yield return new WaitForSecondsRealtime(delay);
        continueButton.gameObject.SetActive(true);
        buttonsAreDisabled = false;
    }

    public GameObject optionTracker;
    public UnityEngine.UI.Button continueButton;
   

    // ------------------------------------------------------------------------
    // DIALOGUE DIRECTIONALS
    // ------------------------------------------------------------------------

    //--------------------
    //RIGHT
    //--------------------

    public void toggleRight()
    {
        if (optionTracker != null)
        {
            if (optionTracker.activeInHierarchy)
            {
                handleDialogueButtonPress("RIGHT", timeToWaitOption);
            }
        }
    }

    //--------------------
    //LEFT
    //--------------------

    public void toggleLeft()
    {
        if (optionTracker != null)
        {
            if (optionTracker.activeInHierarchy)
            {
                handleDialogueButtonPress("LEFT", timeToWaitOption);
            }
        }
    }

    // ------------------------------------------------------------------------
    // Dialogue container setup
    // ------------------------------------------------------------------------
    
    

    public Text[] textObjects;
    public GameObject[] textContainers;
    public CinemachineVirtualCamera _mainCam;
    public CinemachineVirtualCamera _characterPanCam;

    // Dialogue object which is the master parent to be translated between alt containers
    public GameObject dialogueContainerObject;
    public UnityEngine.UI.Button toggleLeftButton;
    public UnityEngine.UI.Button toggleRightButton;

    public void setupOnLineStart()
    {
        // The container must be updated before the option UI; it rewrites the master text that
        // later steps read.
        updateDialogueContainer();        
        setUpDialogueOptionUI();
    }

    public void setUpDialogueOptionUI()
    {
        updateNumberOfOptionsAvailable();
        setOptionsActive();

        GameObject DialogueBubbleIndicator = GameObject.Find("Player/DialogueBubble_Transform");
        if (DialogueBubbleIndicator != null)
        {
            dialogueBubble.transform.position = DialogueBubbleIndicator.transform.position;
            
        }
    }

    public void updateDialogueContainer()
    {
        string targetCharacter = cleanDialogueTextString();



        // Speaker names of one character are ignored, as is the case of no speaker.
        if (targetCharacter != null && targetCharacter.Length > 1)
        {
            // Bubble placement only runs when no named text container matched the speaker.
            if (setupAlternativeDialogueContainers(targetCharacter, masterTextObject.GetComponent<Text>().text) == true)
            {

                // New associated dialogue bubble
                GameObject targetGameObject = GameObject.Find(targetCharacter);
                // GameObject.Find needs the speaker object to be active and named exactly like the
                // prefix; if it is not found, the bubble stays where it is.
                Transform dialogueHolderTransform = targetGameObject != null ? targetGameObject.transform.Find("DialogueBubble_Transform") : null;
                GameObject dialogueHolder = dialogueHolderTransform != null ? dialogueHolderTransform.gameObject : null;

                // Record what char is speaking so the animator can be reset after dialogue
                CharacterAnimator charAnim = targetGameObject != null ? targetGameObject.GetComponent<CharacterAnimator>() : null;
                if (charAnim != null)
                {
                    // The same character can be added more than once; resetCharactersAfterDialogue
                    // calls it once per entry.
                    speakingChars.Add(charAnim);
                }
                


                // Set new positions
                if (dialogueHolder != null)
                {
                    dialogueBubble.transform.position = dialogueHolder.transform.position;
                }
                else if (targetCharacter != null)
                {
                    Debug.LogWarning("No DialogueBubble_Transform object found for " + targetCharacter + ". DialogueContainer cannot properly spawn.");
                }

                if (dialogueHolder != null)
                {
                    // The container follows the speaker's bubble anchor, with its world position
                    // kept during the reparent.
                    dialogueContainerObject.transform.SetParent(dialogueHolder.transform, true);
                }

                // Update container and set it active
                dialogueBubble.SetActive(true);
                speechBubbleText.text = masterTextObject.GetComponent<Text>().text;
                speechBubbleText.gameObject.SetActive(true);

            }
        }



    }

    public void spawnDialogueAlert(string characterID)
    {
        // The path form looks for a child named DialogueAlert_Transform directly under the object
        // named characterID.
        GameObject dialogueHolder = GameObject.Find(characterID + "/DialogueAlert_Transform");

        if (dialogueHolder != null)
        {
            dialogueAlert.transform.SetParent(dialogueHolder.transform, true);

            dialogueAlert.transform.position = dialogueHolder.transform.position;
            
        }
        else
        {
            Debug.LogWarning("No DialogueAlert_Transform object found for " + characterID + ". DialogueAlert cannot properly spawn.");
        }
    }

    List<CharacterAnimator> speakingChars = new List<CharacterAnimator>();
    public void resetCharactersAfterDialogue()
    {
        // Set back each character individually from speaking
        foreach (CharacterAnimator charAnim in speakingChars)
        {
            charAnim.FaceCorrectDirection();
        }

        // Clear out the array for the next time dialogue is speaking
        speakingChars.Clear();
        

    }
    
    // Cinemachine related camera panning
    public void panCameraToSpeakingNPC(string characterName)
    {

        GameObject targetCharacter = GameObject.Find(characterName);
        if (targetCharacter != null)
        {
            // Set the new object to pan to on the panning camera
            Transform target = targetCharacter.gameObject.transform;
            _characterPanCam.Follow = target;
            // The pan camera's priority is dropped and then raised above the main camera's so
            // Cinemachine blends to it.
            _characterPanCam.Priority = 0;

            // Turn on Camera, Player to "should follow" relationship
            _characterPanCam.Priority = _mainCam.Priority + 1;
        }

    }

    public void panCameraBackToPlayer()
    {
        // Turn off the pan to character camera, which will make it fall back the the player camera
        _characterPanCam.Priority = 0;
    }
}
