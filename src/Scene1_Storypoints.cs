using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Yarn.Unity;
using Rewired;
using Cinemachine;
using UnityEngine.EventSystems;

// Custom storypoints specific to this scene with more developed dialogue
public class Scene1_Storypoints : MonoBehaviour, IStorypoints
{
    #region Story Points
    public DialogueRunner dialogueRunner;
    public DialogueRunner dialogueRunnerPopups;
    public TreeObjectHider clintsTreesController;
    public GameObject clint;
    public PlayerController luna;
    public Dialogue_CustomUtils dialogue_CustomUtils;
    public Button dialogueContinueButton;
    public Button mapButton;
    public Button tasksButton;
    public GameObject clickBlockerPanel;
    public Button journalExitButton;
    public Button journalButton;
    public Button settingsButton;
    public Button exitPauseMenuButton;
    public Button inventoryButton;
    public Button controlsButton;
    public Button returnToGameButton;
    public UIInteraction uIInteraction;
    public GameObject helpBubble;
    public GameObject helpBubbleCanvas;
    public GameObject firstBees;
    public Transform firstTree;
    Navigation mapButtonNavigation, tasksButtonNavigation, emptyNavigation;
    [SerializeField] CinemachineVirtualCamera _mainCam = default;
    [SerializeField] CinemachineVirtualCamera _clintCam = default;
    [SerializeField] CinemachineVirtualCamera _beeCam = default;
    public Transform lunaTarget;
    public Transform clintTarget;
    public Transform clintFarAwayTarget;
    public Transform waterTutorialLocation;
    PlayerWaterController playerWaterController;
    public BreakableObject barrier;
    public GameObject barrierClintTarget;
    public ThrowSelectorController throwSelectorController;
    public AbilitySelectorController abilitySelectorController;
    public Transform clintBarrierBreakSpot;
    bool alreadySelected = false;
    bool beeAttackHasStarted = false;
    bool beeAttackSequenceIsHappening = false;
    bool needToStartDucksCollectedDialogueNode = false;
    public AlertDisplay alertBox;
    public GameObject barrierMusic, victoryMusic;
    public StorypointOnTrigger waterTrigger;
    public GameObject pathToNextScene;
    public GameObject sleepingBag;
    bool clintIsScared = false;
    bool inTutorialSequence = false;
    public EventSystem eventSystem;

    // Start is called before the first frame update
    void Start()
    {
        //Check to see if this scene has been completed before
        if (PlayerPrefs.GetInt("HasCompletedWorld1") != 1)
        {
            // Check to see if the player already has a cup
            if (!PlayerPrefs.HasKey("HasCup"))
            {
                // Gives the player a definitely broken clay cup to start the game
                InventoryItem cup1 = new InventoryItem("cup", ItemList.itemDescriptions["cup"], ItemList.itemUsabilities["cup"], 1);
                // Only runs when world 1 is not yet completed; "HasCup" is set to 1 after adding,
                // so a reload within the scene does not hand out a second cup.
                Inventory.PlayerInventory.AddItem(cup1, true);

                // Save that the player already has a cup on first part of scene
                PlayerPrefs.SetInt("HasCup", 1);
            }
            else if (PlayerPrefs.GetInt("HasCup") != 1)
            {
                // Gives the player a definitely broken clay cup to start the game
                InventoryItem cup1 = new InventoryItem("cup", ItemList.itemDescriptions["cup"], ItemList.itemUsabilities["cup"], 1);
                // Covers a "HasCup" key that exists with a value other than 1; the cup is given
                // and the key is then normalized to 1, same as the missing-key branch.
                Inventory.PlayerInventory.AddItem(cup1, true);

                // Save that the player already has a cup on first part of scene
                PlayerPrefs.SetInt("HasCup", 1);
            }

            // Begin the corresponding task at a specific trigger in the tutorial
            PlayerTasks.Tasks.AddTask("Fill up cup by the river", "ClintIsScared");
            // Both tasks name "ClintIsScared" as their follow-up; ClintIsScared itself re-checks
            // that both are completed, so finishing only one of them starts nothing.
            PlayerTasks.Tasks.AddTask("Collect some crystals", 5, "ClintIsScared");

            clintIsScared = false;
            
            // Only dialogue input is on at scene start, so the opening lines can be advanced while
            // the pause and journal UI stay closed.
            DynamicInputController.InputController.EnableDisableInput(InputMap.UI, false);
            DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, true);

            clickBlockerPanel.SetActive(false);

            // The original navigation of the map and tasks buttons is cached here so
            // waitForTasksPage and closeJournal can restore it after emptyNavigation is swapped
            // in.
            mapButtonNavigation = mapButton.navigation;
            tasksButtonNavigation = tasksButton.navigation;
            // A Navigation with mode None is what openMap and openTasksPage assign to lock the
            // controller focus on one journal button.
            emptyNavigation.mode = Navigation.Mode.None;

            // Taken from Luna at start; GetCanteen, disableWaterCollection and
            // enableWaterCollection use this field without a null check, so the warning below is
            // the only signal when it is missing.
            playerWaterController = luna.gameObject.GetComponent<PlayerWaterController>();

            if(playerWaterController == null)
            {
               Debug.LogWarning("No water controller attached to luna");
            }

            alreadySelected = false;

            beeAttackHasStarted = false;
        }
    }

    // Triggering dialogue for Water
    void WaterMonologue()
    {
        // Check to see if the water monologue can be performed
        if (beeAttackSequenceIsHappening == false)
        {
            // Skipped while the bee cutscene and fight run, so the water monologue cannot start on
            // top of the throwing tutorial.
            dialogueRunner.StartDialogue("Monologue.Water");
            // Disable additional monologue triggers
            waterTrigger.enabled = false;
        }
    }

    public void ClintIsScared()
    {
        // First check to see that the player has completed the two necessary tasks
        if (PlayerTasks.Tasks.TaskIsCompleted("Fill up cup by the river") && PlayerTasks.Tasks.TaskIsCompleted("Collect some crystals"))
        {
            // Stored so ResetSceneCoroutine knows whether to restage this encounter after Clint
            // dies instead of just clearing enemies.
            clintIsScared = true;
            // Refresh animations of clint
            clint.SetActive(false); clint.SetActive(true);

            // Make him not follow luna
            clint.GetComponent<Follower>().enabled = false;

            // Trigger help bubble above Clint
            helpBubble.SetActive(true);
        
            // Spawn bees
            firstBees.SetActive(true);
            // Disable enemy and player damageability
            firstBees.GetComponent<EnemyController>().changeDamageability(false);
            // Both sides are made undamageable until the cutscene ends; PlayerBeeAttack turns
            // damage back on for Luna and the bees together.
            luna.gameObject.GetComponent<PlayerFighter>().changeDamageability(false);
        }
    }

    // Clint gets attacked by the bees
    public void ClintBeeAttack()
    {
        // Make sure Clint Scared is false so he doesn't spawn multiple beetleaves
        clintIsScared = false;

        // Clint is ready to be attacked by the bees
        if (firstBees != null)
        {
            // Guards the cutscene from starting twice if this storypoint fires again; the flag is
            // never reset after the attack starts.
            if (beeAttackHasStarted == false)
            {
                // Switch the dialogue box to the new canvas which will be with the bubble
                GameObject tempBubbleTransform = GameObject.Find("Clint/DialogueBubble_Transform");
                
                if (tempBubbleTransform != null)
                {
                    helpBubble.transform.parent = helpBubbleCanvas.transform;

                    // The bubble lands on the bubble transform's world position.
                    helpBubble.transform.position = tempBubbleTransform.transform.position;
                }

                // Set before the coroutine starts so a second call during the cutscene is ignored
                // by the check above.
                beeAttackHasStarted = true;

                // Stays true until MeetClint; while true, WaterMonologue does nothing.
                beeAttackSequenceIsHappening = true;
                 // Trigger the bees to attack only after clint has been called
                clint.GetComponent<Clint>().enabled = true;
                // Set clint to be able to follow again
                clint.GetComponent<Follower>().enabled = true;

                // Disable Sleeping Bag Dialogue
                sleepingBag.GetComponent<NPC>().talkToNode = null;

                // Camera order inside: Clint cam for 3 s, bee cam for 5 s, then control returns to
                // Luna, about 8 s in all.
                StartCoroutine(BeeCutscene());
            }
        }
    }

    // Coroutine to run the bee cutscene for clint getting attacked
    IEnumerator BeeCutscene()
    {
        // Set the cutscene priority camera to clintCam so that it has a higher priority and focus on Clint
        _clintCam.Priority = _mainCam.Priority + 1;

        // Wait a few seconds for the effect to be seen
        yield return new WaitForSeconds(3.0f);

        // Priority 0 hands the shot back; the bee cam is raised to main priority + 1 right after,
        // so the main camera is never shown between the two shots.
        _clintCam.Priority = 0;

        // Set the cutscene priority camera to beeCam so that it has a higher priority and focus on the bees' actions
        _beeCam.Priority = _mainCam.Priority + 1;

        // Wait a few seconds for the effect to be seen
        yield return new WaitForSeconds(5.0f);

        // Revert back to the main camera
        _beeCam.Priority = 0;

        // Change the target of the bees' Follower component from Clint to Luna
        firstBees.GetComponent<Follower>().ChangeTarget(luna.transform, false);
        
        // Called at the end of the cutscene so damage and Luna's input return only after both
        // camera shots have finished.
        PlayerBeeAttack();
    }

    /// <summary>
    /// Only input stays on Luna's map; dialogue and UI maps are off, and advancing the throwing
    /// tutorial is bound to the selector-menu button instead.
    /// </summary>
    public void PlayerBeeAttack()
    {
        // Enable player and enemy damageability
        luna.gameObject.GetComponent<PlayerFighter>().changeDamageability(true);
        firstBees.GetComponent<EnemyController>().changeDamageability(true);
        
        // Dialogue to teach the player how to throw the bee leaves
        dialogueRunner.StartDialogue("Tutorial.Throwing");

        // Luna's map is turned on before the other two are turned off, so the player is not left
        // with no active input map in between.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);
        DynamicInputController.InputController.EnableDisableInput(InputMap.UI, false);
        // The turn off and on of dialogue is to prevent the dialogue from toggling the selector immediately when you need to throw it
        luna.GetComponent<PlayerFighter>().crossHairs.GetComponent<SpriteRenderer>().enabled = true;

        // This allows the player to toggle the selector window with any buttons except for throw and pause for the first go around
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorMenu", dialogue_CustomUtils.OnContinueDialogue);

        // "MeetClint" is the follow-up storypoint that runs once the bees are defeated.
        PlayerTasks.Tasks.AddTask("Defeat the bees!", "MeetClint");
    }

    // This is an event that is triggered by YarnSpinner
    public void MeetClint()
    {
        // Enable Dialogue for Clint and Sleeping Bag
        clint.GetComponent<NPC>().talkToNode = "Clint.Saved";

        // Changes the music to alert player to dialogue
        MusicManager.MyMusicManager.PlayOtherMusicEvent(clint.GetComponent<Clint>().clintMusic);

        // From here on the water monologue trigger can play again.
        beeAttackSequenceIsHappening = false;
        // Make sleeping bag dialogue available when Clint wakes up worried about his river
        sleepingBag.GetComponent<NPC>().talkToNode = "Clint.SleepingBag";
    }

    // This event is triggered when following a dialogue node
    public void SetClintFriend()
    {
        // Add Clint to the friends list
        FriendsManager.MyFriendsManager.AddFriend("Clint");
    }

    // The trigger occurs after the dialogue with Clint where you have to save Ducky
    public void SaveDucky()
    {
        // Enable the tree you can hit in the tutorial in the background
        firstTree.gameObject.GetComponentInChildren<TreeHit>().enabled = true;

        // Turn Ducky into a collectible and start collecting him as a task
        PlayerTasks.Tasks.AddTask("SAVE DUCKY!!!", "DuckyIsFound");

        // Remove clint from dialogue so that you can't accidentally trigger anything more
        clint.GetComponent<NPC>().talkToNode = "";

        // Make clint move under the tree so it looks like he points at it when the dialogue starts again in Scene1_DuckyIsFound
        clint.GetComponent<Clint>().GoHere(clintTarget, false, "ClintTreePrompt", Facing.Left);

        // The second argument is passed as true in every stop call of this file, for Clint's
        // dialogue music.
        MusicManager.MyMusicManager.StopOtherMusicEvent(clint.GetComponent<Clint>().clintMusic, true);
    }

    // This method is called when the player hits the tree again
    public void ClintTreePrompt()
    {
        // The node name comes from clintTreeDialogueNode, which starts as "Clint.ThisTree" and is
        // cleared in DuckyIsFound, so after that this sets an empty node.
        clint.GetComponent<NPC>().talkToNode = clintTreeDialogueNode;
    }

    // This is an event that is triggered by YarnSpinner
    public void DuckyIsFound()
    {
        // Cleared so a later ClintTreePrompt cannot bring the tree dialogue back.
        clintTreeDialogueNode = "";

        // Stop the Clint dialogue so that the player can't bug it while moving Luna under the tree
        clint.GetComponent<NPC>().talkToNode = "";

        // Luna and UI input stay off while she walks to lunaTarget; TimeForMoreDucks runs on
        // arrival and SaveTheDucks turns both back on.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, false);
        // The UI map is kept off here as well, together with Luna's movement.
        DynamicInputController.InputController.EnableDisableInput(InputMap.UI, false);      // This input currently prevents the hit tree from having any dialogue to trigger from the character itself
        // The last argument names the storypoint run on arrival, so TimeForMoreDucks follows this
        // walk.
        luna.MoveToLocation(lunaTarget, Facing.Right, false, "TimeForMoreDucks");

        // Make Clint face left again
        clint.GetComponent<CharacterAnimator>().FaceDirection(-1f, 0f);
    }

    // This is an event that is triggered by YarnSpinner
    // Triggers the dialogue between Clint and Luna after the tutorial text has already played
    public void TimeForMoreDucks()
    {
        // Run the Yarn node to start this dialogue when the player has reached the tree
        dialogueRunner.StartDialogue("Clint.NeedsMoreDucks");
        
        // Changes the music to alert player to dialogue
        MusicManager.MyMusicManager.PlayOtherMusicEvent(clint.GetComponent<Clint>().clintMusic);
    }

    
    /// <summary>
    /// Runs after the NeedsMoreDucks dialogue; it resets the duck hunt and returns control to the
    /// player.
    /// </summary>
    public void SaveTheDucks()
    {
        // Make Luna face neutral again
        luna.GetComponent<CharacterAnimator>().SetFaceDirection(Facing.Neutral);

        // Remove the remaining ducky out of the scene
        GameObject currentDuckiesInScene = GameObject.FindGameObjectWithTag("Duck");

        // FindGameObjectWithTag returns only one object, so only a single remaining "Duck" is
        // removed.
        if (currentDuckiesInScene != null)
        {
            // Destroy the remaining ducky so the player starts the maze without one
            Destroy(currentDuckiesInScene);
        }

        // Add ducky collection task
        PlayerTasks.Tasks.AddTask("Find the rest of the ducks", 4, "DucksCollected");

        // Enable player walking again
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);
        // UI input comes back here for the first time since DuckyIsFound turned it off.
        DynamicInputController.InputController.EnableDisableInput(InputMap.UI, true);

        // Fills Clint's trees for the duck hunt; it runs once the task that ends in
        // "DucksCollected" exists.
        clintsTreesController.PopulateTrees();

        // Clint follows Luna again for the hunt.
        clint.GetComponent<Follower>().ChangeTarget(luna.transform, true);
        MusicManager.MyMusicManager.StopOtherMusicEvent(clint.GetComponent<Clint>().clintMusic, true);
    }

    /// <summary>
    /// The Found...Duck methods share one pattern: show a popup line, then close it on its own
    /// after 3 s.
    /// </summary>
    public void FoundSecondDuck()
    {
        // Display Second
        dialogueRunnerPopups.StartDialogue("Clint.SecondDuck");
        // The popup runner does not wait for player input; the coroutine completes the line after
        // the delay.
        StartCoroutine(continuePopupDialogue(3.0f));
    }

    /// <summary>
    /// Same 3 s auto-advance as FoundSecondDuck.
    /// </summary>
    public void FoundThirdDuck()
    {
        // Display Third
        dialogueRunnerPopups.StartDialogue("Clint.ThirdDuck");
        StartCoroutine(continuePopupDialogue(3.0f));
    }

    /// <summary>
    /// Same 3 s auto-advance as FoundSecondDuck.
    /// </summary>
    public void FoundFourthDuck()
    {
        // Display Fourth
        dialogueRunnerPopups.StartDialogue("Clint.FourthDuck");
        StartCoroutine(continuePopupDialogue(3.0f));
    }

    /// <summary>
    /// Same 3 s auto-advance as FoundSecondDuck.
    /// </summary>
    public void FoundFifthDuck()
    {
        // Display Fifth
        dialogueRunnerPopups.StartDialogue("Clint.FifthDuck");
        StartCoroutine(continuePopupDialogue(3.0f));
    }

    /// <summary>
    /// Plays "Ducks.NotMyDuck" only once per save, since the key is stored before the dialogue
    /// starts.
    /// </summary>
    public void TryToCollectDuck()
    {
        if (!PlayerPrefs.HasKey("TalkToDuck"))
        {
            PlayerPrefs.SetInt("TalkToDuck", 1);
            dialogueRunner.StartDialogue("Ducks.NotMyDuck");
        }
    }
    
    /// <summary>
    /// While the popup is showing, the dialogue alert is suppressed and the continue button hidden,
    /// so the player cannot advance or skip it.
    /// </summary>
    IEnumerator continuePopupDialogue(float time)
    {
        dialogue_CustomUtils.dialogueAlertDisabled = true;
        dialogueContinueButton.gameObject.SetActive(false);

        // Wait a certain amount of time after display dialogue before continuing
        yield return new WaitForSeconds(time);

        // Ends the popup line from code; the alert flag and the button are restored only after
        // this call.
        dialogueRunnerPopups.gameObject.GetComponent<Yarn.Unity.DialogueUI>().MarkLineComplete();
        dialogue_CustomUtils.dialogueAlertDisabled = false;
        dialogueContinueButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs as the follow-up of the four-duck task; it flags the pending dialogue and points Clint
    /// at "Clint.DucksCollected".
    /// </summary>
    public void DucksCollected()
    {
        // Set here and not read anywhere in this file.
        needToStartDucksCollectedDialogueNode = true;

        // Talking to Clint is what starts the dialogue that follows; nothing is started directly
        // here.
        clint.GetComponent<NPC>().talkToNode = "Clint.DucksCollected";
        
        // Changes the music to alert player to dialogue
        MusicManager.MyMusicManager.PlayOtherMusicEvent(clint.GetComponent<Clint>().clintMusic);
    }

    // Event to add wooden canteen and change it from the clay cup was implemented
    public void GetCanteen()
    {
        // Clint's node is cleared first, so the canteen dialogue cannot be started again while
        // this runs.
        clint.GetComponent<NPC>().talkToNode = "";

        // Throws if "wooden canteen" is missing from either ItemList dictionary, before anything
        // is saved.
        InventoryItem woodCanteen = new InventoryItem("wooden canteen", ItemList.itemDescriptions["wooden canteen"], ItemList.itemUsabilities["wooden canteen"], 1);

        // Change the saved player pref to wooden canteen
        PlayerPrefs.SetString("WaterContainer", "wooden canteen");
        // The saved container name is written before the item is added and before the controller
        // switches to it.
        Inventory.PlayerInventory.AddItem(woodCanteen, false);
        // The refill comes after the container change, so it fills the canteen and not the cup.
        playerWaterController.ChangeWaterContainer("wooden canteen");
        playerWaterController.RefillWater(true);
    }

     // This method is triggered at the end of the GiveDuck dialogue node
    public void ClintGoToRiver()
    {
        // Make sure to begin the new stage of the game
        // Add new task for player
        PlayerTasks.Tasks.AddTask("Meet Clint at the river!", "");

        // "ClintReady" runs once he arrives and opens the "Clint.ClearRiver" talk node.
        clint.GetComponent<Clint>().GoHere(clintFarAwayTarget, false, "ClintReady", Facing.Left);
        // GoHere and SetTarget both receive the same point; the same pairing is used at every move
        // of Clint in this class.
        clint.GetComponent<Clint>().SetTarget(clintFarAwayTarget);

        MusicManager.MyMusicManager.StopOtherMusicEvent(clint.GetComponent<Clint>().clintMusic, true);
    }

    // This method is triggered when Clint arrives at the river
    public void ClintReady()
    {
        // Clint can only be spoken to at the river once he has arrived.
        clint.GetComponent<NPC>().talkToNode = "Clint.ClearRiver";
    }

    /// <summary>
    /// Starts the barrier stage: the river task is closed and Clint is sent to hit
    /// barrierClintTarget.
    /// </summary>
    public void TimeToBreakBarrier()
    {
        // Remove clint from dialogue so that you can't accidentally trigger anything more
        clint.GetComponent<NPC>().talkToNode = "";

        // Make sure to begin the new stage of the game
        // Add new task for player
        PlayerTasks.Tasks.UpdateTask("Meet Clint at the river!");
        // The empty string means no follow-up storypoint; BarrierBreak closes this task itself.
        PlayerTasks.Tasks.AddTask("Unblock the river", "");

        // Enable the barrier
        barrier.enabled = true;

        // Command for Clint to break barrier 
        clint.GetComponent<Clint>().GoHere(clintBarrierBreakSpot, false, "", Facing.Left);
        // Clint walks to the break spot and his AllyAttacker is aimed at barrierClintTarget.
        clint.GetComponent<Clint>().SetTarget(clintBarrierBreakSpot);
        // AllyAttacker is aimed at the barrier object, so the hits land on it.
        clint.GetComponent<AllyAttacker>().SetTarget(barrierClintTarget);

        // Give Luna Control of the game again
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);
        // Luna's throw button also triggers Clint's stick hit; BarrierBreak removes the same
        // handler, so the binding lasts only for this stage.
        DynamicInputController.InputController.AddEventToInput("Throw", clint.GetComponent<Clint>().stickHit);

        // Barrier music plays until BarrierBreak fires its "BarrierBreak" transition.
        MusicManager.MyMusicManager.PlayOtherMusicEvent(barrierMusic);
    }

    // This method is triggered after Clint finishes breaking down the barrier
    public void BarrierBreak()
    {
        // The river task is closed before Clint moves away and the throw binding is removed.
        PlayerTasks.Tasks.UpdateTask("Unblock the river");

            // Command for Clint to move away from the barrier
        clint.GetComponent<Clint>().GoHere(clintFarAwayTarget, false, "", Facing.Left);
        // Clint goes back to the far point he used before the barrier.
        clint.GetComponent<Clint>().SetTarget(clintFarAwayTarget);

        // The same delegate added in TimeToBreakBarrier is removed here; throwing stops striking
        // the barrier afterwards.
        DynamicInputController.InputController.RemoveEventFromInput("Throw", clint.GetComponent<Clint>().stickHit);

        // Make clint and luna yellow again
        clint.GetComponent<NPC>().talkToNode = "Clint.RiverUnblocked";
        // The true argument lets GetComponentInChildren find an inactive Light2D, which is needed
        // because the light is switched off.
        clint.gameObject.GetComponentInChildren<Light2D>(true).gameObject.SetActive(true);
        // Same inactive-inclusive search for Luna's light.
        luna.gameObject.GetComponentInChildren<Light2D>(true).gameObject.SetActive(true);

        // Transition to the victory tune
        MusicManager.MyMusicManager.TriggerOtherMusicEvent(barrierMusic, "BarrierBreak", 1f);
        // Leaves 5 s for the "BarrierBreak" transition before main music resumes.
        MusicManager.MyMusicManager.WaitAndStartMainMusic(5f);
    }

    /// <summary>
    /// Sets inTutorialSequence so the running-out-of-water monologue stays quiet until SendOff
    /// clears it.
    /// </summary>
    public void VictorySequence()
    {
        // Cleared again only in SendOff.
        inTutorialSequence = true;

        // "StartWaterTutorial" runs once Luna reaches waterTutorialLocation.
        luna.MoveToLocation(waterTutorialLocation, Facing.Neutral, false, "StartWaterTutorial");
        
        // Clint's talk node is cleared so he cannot be spoken to during the walk.
        clint.GetComponent<NPC>().talkToNode = "";

        // Input is turned off after a 0.1 s delay and not at once, so the current frame's input
        // handling completes first.
        StartCoroutine(DynamicInputController.InputController.EnableDisableInputAfterTime(InputMap.Luna, false, .1f));
        // Same 0.1 s delay for the UI map.
        StartCoroutine(DynamicInputController.InputController.EnableDisableInputAfterTime(InputMap.UI, false, .1f));
    }

    /// <summary>
    /// Teaches waterball: it is added to the known throws and the first left or right selector
    /// press waits for it to be chosen.
    /// </summary>
    public void StartWaterTutorial()
    {
        // Appends to a comma list; running this twice stores ",waterball" twice.
        PlayerPrefs.SetString("KnownThrows", PlayerPrefs.GetString("KnownThrows") + ",waterball");

        // Both selector directions start the check in waterBallSelected; alreadySelected stops the
        // second press from continuing the dialogue a second time.
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorLeft", waterBallSelected);
        // Same handler for the right direction.
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorRight", waterBallSelected);
        // Victory music plays until SendOff fires its "VictoryFinale" transition.
        MusicManager.MyMusicManager.PlayOtherMusicEvent(victoryMusic);

        // Dialogue trigger for Luna to describe cup is now full of water with trick she learned from waterball
        dialogueRunner.StartDialogue("Tutorial.WaterSlapBall");
        
        // The dialogue map is off, so the selector presses handled above are the only way to
        // advance this tutorial.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);
        // Luna's map is on so the selector and throw buttons work.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);
        // UI input stays off for the tutorial.
        DynamicInputController.InputController.EnableDisableInput(InputMap.UI, false);

        // Show the crosshairs for the tutorial waterball
        luna.GetComponent<PlayerFighter>().crossHairs.GetComponent<SpriteRenderer>().enabled = true;

        // Unpauses in case the game was paused before this tutorial step.
        SceneController.MySceneController.UnpauseGame();
    }

    /// <summary>
    /// Ends the water tutorial: music finale, Clint's sendoff node, lights off, and
    /// inTutorialSequence cleared.
    /// </summary>
    public void SendOff()
    {
        // The finale runs 1 s before the 5 s wait for main music below.
        MusicManager.MyMusicManager.TriggerOtherMusicEvent(victoryMusic, "VictoryFinale", 1f);

        // Turn off the lights on clint and luna
        clint.GetComponent<NPC>().talkToNode = "Clint.Sendoff";
        // Turns off the lights that BarrierBreak switched on; the inactive-inclusive search is
        // still needed to find them.
        clint.gameObject.GetComponentInChildren<Light2D>(true).gameObject.SetActive(false);
        // Same for Luna's light.
        luna.gameObject.GetComponentInChildren<Light2D>(true).gameObject.SetActive(false);

        // Main music resumes after the 5 s wait.
        MusicManager.MyMusicManager.WaitAndStartMainMusic(5f);

        // From here on runningOutOfWaterDialogueTrigger can fire its monologue.
        inTutorialSequence = false;
    }

    /// <summary>
    /// Uses the two-argument item constructor, so nothing is looked up in the ItemList dictionaries
    /// here.
    /// </summary>
    public void giveDuck()
    {
        // The item name is "peter" with a count of 1.
        InventoryItem peter = new InventoryItem("peter", 1);

        // Add peter the duck to the inventory so that the player has a gift - should auto-save the data
        Inventory.PlayerInventory.AddItem(peter, false);
    }

    /// <summary>
    /// Adds the task that leaveBottomOfMountain checks, so leaving only works after this has run.
    /// </summary>
    public void finishLevel()
    {
        // Main music starts at once, without the 5 s wait.
        MusicManager.MyMusicManager.StartMainMusic();
        // This task name is the gate checked in leaveBottomOfMountain.
        PlayerTasks.Tasks.AddTask("Figure out why the river is dry", "");
        // Added with no follow-up storypoint.
        PlayerTasks.Tasks.AddTask("Find help up north", "");

        // Clint's talk node is cleared before the path opens.
        clint.GetComponent<NPC>().talkToNode = "";

        // This step is dependent on waiting to activate until dialogue has finished on the adjacent game objects
        pathToNextScene.SetActive(true);
    }

    // This method is used to trigger the next scene when you leave the bottom of the mountain
    public void leaveBottomOfMountain()
    {
        // This function can only be triggered if the player is actually leaving the scene
        if (PlayerTasks.Tasks.TaskInTasklist("Figure out why the river is dry"))
        {
            // Health and water are saved before the fade so the next scene loads them.
            luna.gameObject.GetComponent<PlayerFighter>().SaveHealth();

            // Read from Luna directly and not through playerWaterController.
            luna.gameObject.GetComponent<PlayerWaterController>().SaveWaterAmount();

            // The scene fades over 3 s; the completion flag is written right after this call.
            SceneController.MySceneController.FadeToNextScene("GameScene1-1", 3f);

            // This completes the tutorial
            PlayerPrefs.SetInt("HasCompletedWorld1", 1);
        }
    }

    // This code will auto-trigger the next scene right at the end of the bottom of the mountain game demo
    IEnumerator endDemoAfterTime()
    {
        // Waits 60 s, then calls leaveBottomOfMountain, which only proceeds if its task gate
        // passes.
        yield return new WaitForSeconds(60f);

        // Loop the next scene
        leaveBottomOfMountain();
    }
                        
    // Used to enable the dialogue menu after the player has opened the pause menu (AKA triggered in Yarn)
    public void waitForPlayerToOpenMenu()
    {
        // The coroutine polls every frame until dialogue buttons are enabled, then rebinds the
        // pause input.
        StartCoroutine(openMenuCoroutine());
    }

    IEnumerator openMenuCoroutine()
    {
        // Where I need to start taking my input actually -- to ensure I catch it when the player triggers dialogue controls!
        bool waitingForButtonsToEnable = true;
        // Checks once per frame; if buttonsAreDisabled never becomes false, the loop keeps
        // running.
        while (waitingForButtonsToEnable)
        {
            // Once the dialogueUI component's buttons are not disabled, triggering the dialogue to disable itself
            if (dialogue_CustomUtils.buttonsAreDisabled == false)
            {
                // This turns off dialogue inputs and adds the pause/continue to leave the pause menu and continue the dialogue
                DynamicInputController.InputController.EnableDisableInput(InputMap.UI, true);
                // The dialogue map is off; "TogglePauseScreen" is the binding that advances the
                // dialogue here.
                DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);

                // Tell the Lines that the user has opened the pause menu
                dialogue_CustomUtils.noPause = true;

                // Add Dialogue, SelectionMenu, inventory, closemenus
                DynamicInputController.InputController.AddEventToInput("TogglePauseScreen", dialogue_CustomUtils.OnContinueDialogue);

                // Stops the loop after this pass, so the bindings and listener below are added
                // only once per call.
                waitingForButtonsToEnable = false;

                // Pressing the journal button advances the dialogue until closeJournal removes it.
                journalButton.onClick.AddListener(dialogue_CustomUtils.ContinueDialogue);
            }

            yield return null;
        }
    }

     // Used to enable the dialogue menu after the player has opened the json file (AKA triggered in Yarn)
    public void waitForPlayerToOpenJournal()
    {
        // Same polling pattern as openMenuCoroutine, but it also locks the pause menu to the
        // journal button.
        StartCoroutine(openJournalCoroutine());
    }

    // Keep the actual dialogue box going - the json is covering it at the moment
    IEnumerator openJournalCoroutine()
    {
        // This shouldn't need to wait because the way to trigger the dialogue inside the journal is to hit the journal
        // Where I need to start taking my input actually -- to ensure I catch it when the player triggers dialogue controls!
        bool waitingForButtonsToEnable = true;
        // Checks once per frame until the dialogue buttons are enabled.
        while (waitingForButtonsToEnable)
        {
            // Runs once the dialogue buttons are enabled.
            if (dialogue_CustomUtils.buttonsAreDisabled == false)
            {
                // Set the first button to selected while also disabling other buttons for interaction as it will open the map
                eventSystem.SetSelectedGameObject(journalButton.gameObject);

                // Every other pause button is locked so focus can only go to the journal; openMap
                // unlocks them again.
                settingsButton.interactable = false;
                // Locked until openMap.
                exitPauseMenuButton.interactable = false;
                // Locked until openMap.
                inventoryButton.interactable = false;
                // Locked until openMap.
                controlsButton.interactable = false;
                // Locked until openMap.
                returnToGameButton.interactable = false;
                
                // This turns off dialogue inputs and adds the pause/continue to leave the pause menu and continue the dialogue
                DynamicInputController.InputController.EnableDisableInput(InputMap.UI, true);
                // The dialogue map is off while the journal is shown.
                DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);

                // Tell the Lines that the user has opened the pause menu
                dialogue_CustomUtils.noPause = true;

                // Removes the J to close journal in this instance
                DynamicInputController.InputController.RemoveEventFromInput("TogglePauseScreen", dialogue_CustomUtils.OnContinueDialogue);

                // Instead it removes the functions in here specifically designed for mouse OnClick functions to the select/escape controls
                // It is in the UIInteractor because the functions are also used in the controls menu
                DynamicInputController.InputController.RemoveEventFromInput("TogglePauseScreen", uIInteraction.OnTogglePauseScreen);
                // Both pause and close bindings are removed so the journal cannot be closed
                // mid-tutorial; closeJournal adds them back.
                DynamicInputController.InputController.RemoveEventFromInput("CloseMenus", uIInteraction.OnCloseMenus);
                
                // Stops the loop after this pass.
                waitingForButtonsToEnable = false;
            }

            // Polls again on the next frame.
            yield return null;
        }
    }

    // This is triggered by the JournalAnimator if the player has opened the journal
    // It needs to be checked because there is a case where the player doesn't open a journal before the dialogue opens a journal
    // When that happens, the buttons can't be selected
    public void openMap()
    {
        // Re-activate the opacity of other buttons before mimicking a mouse click from the player in pause menu
        settingsButton.interactable = true;
        // Pause buttons unlocked again; journal exit stays locked until closeJournal.
        exitPauseMenuButton.interactable = true;
        // Unlocked together with the others.
        inventoryButton.interactable = true;
        // Unlocked together with the others.
        controlsButton.interactable = true;
        // Unlocked together with the others.
        returnToGameButton.interactable = true;
        // The journal cannot be left until closeJournal runs.
        journalExitButton.interactable = false;

        // Automatically open the map and make it so that the player can't press E on the map
        mapButton.Select();

        // Mimic a mouse click on the map button to open the map for the first time
        mapButton.onClick.Invoke();

        // The map is opened by code, then input returns to dialogue and the blocker panel catches
        // clicks.
        DynamicInputController.InputController.EnableDisableInput(InputMap.UI, false);
        // The dialogue map is on, so the next line is advanced through it.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, true);
        // The blocker panel is shown while the map is open.
        clickBlockerPanel.SetActive(true);
        // Empty navigation together with interactable false keeps focus from leaving the map and
        // stops it from being pressed again.
        mapButton.navigation = emptyNavigation;
        // Turned back on in waitForTasksPage.
        mapButton.interactable = false;

        // No point in removing input because it is never added at this point in the dialogue
    }

    /// <summary>
    /// Reverses openMap's lock and makes a press of the tasks button continue the dialogue.
    /// </summary>
    public void waitForTasksPage()
    {
        // The dialogue map is off, so the tasks button is the only way forward.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);
        // Hides the blocker shown in openMap.
        clickBlockerPanel.SetActive(false);    // This step expands the map buttons back to their original size

        // This returns navigation to the buttons after it's been cleared in order to open the map from the yarn script
        mapButton.navigation = mapButtonNavigation;

        // Add the second part of the dialogue to the tasks button
        tasksButton.onClick.AddListener(dialogue_CustomUtils.ContinueDialogue);

        // Must be interactable before Select is called below.
        mapButton.interactable = true;

        // Highlight the map button after the journal is opened
        // Have to include this because the buttons lose their highlight when the journal button is opened by the script
        mapButton.Select();
    }

    /// <summary>
    /// Locks the tasks page the same way openMap locks the map.
    /// </summary>
    public void openTasksPage()
    {
        // The dialogue map is on again, so the next line is advanced through it.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, true);
        // The blocker panel is shown while the tasks page is open.
        clickBlockerPanel.SetActive(true);
        
        // Clear the navigation so the player can't move away from the tasks page
        tasksButton.navigation = emptyNavigation;

        // Remove the second part of the dialogue from the tasks button
        tasksButton.onClick.RemoveListener(dialogue_CustomUtils.ContinueDialogue);

        // Turned back on in closeJournal.
        tasksButton.interactable = false;
    }

    /// <summary>
    /// Undoes the journal locks and restores the pause and close bindings removed in
    /// openJournalCoroutine.
    /// </summary>
    public void closeJournal()
    {
        // Re-enable the exit button so that the player can leave the journal
        journalExitButton.interactable = true;

        // Hides the blocker shown in openTasksPage.
        clickBlockerPanel.SetActive(false);    // This step expands the map buttons back to their original size

        // This returns navigation back to the tasks button after the map is opened and it's stopped from being able to go to it
        tasksButton.navigation = tasksButtonNavigation;

        // Allows players to leave tasks again once they are done with them
        tasksButton.interactable = true;

        // The journal button no longer advances the dialogue
        journalButton.onClick.RemoveListener(dialogue_CustomUtils.ContinueDialogue);

        // Closes the journal from code instance instead of the player pressing escape before dialogue continues
        uIInteraction.CloseMenus();
        
        // Add Pause and Inventory and Select Menu toggles for the player
        DynamicInputController.InputController.AddEventToInput("TogglePauseScreen", uIInteraction.OnTogglePauseScreen);
        // Rebinds the two handlers removed in openJournalCoroutine.
        DynamicInputController.InputController.AddEventToInput("CloseMenus", uIInteraction.OnCloseMenus);
    }

    // This method disables player movement for series of throwing sequence
    public void disablePlayerMovement()
    {
        // Only Luna's map is turned off; dialogue and UI are left as they are.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, false);
    }

    // This method is used to reset the dialogue and map after trying to use the next pause menu throwing window heading left
    public void startGame()
    {
        // Turn on inputs for the player - triggered outside of the fade effect
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);
        // Dialogue off, then UI and Luna on; all three maps are set explicitly.
        DynamicInputController.InputController.EnableDisableInput(InputMap.UI, true);    // Re-enables player in-game controls for the map and returns to the game
        // Luna's map is turned on last.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);
    }

    /// <summary>
    /// Moves the continue binding from the menu button to the left and right buttons once the
    /// selector is open.
    /// </summary>
    public void throwSelectorOpen()
    {
        // Removes the input for continuing dialogue while the selector is being used (must not be left/right selection)
        DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorMenu", dialogue_CustomUtils.OnContinueDialogue);

        // Allows the player to select the various throwing options after the window is opened
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorLeft", dialogue_CustomUtils.OnContinueDialogue);
        // Either direction advances the dialogue.
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorRight", dialogue_CustomUtils.OnContinueDialogue);
    }

    // Event to move to next dialogue node once the player has selected the correct throwable thing - runs a few frames behind the player though
    public void throwObjectSelected()
    {
        // Left and right no longer advance; only Throw does from here on.
        DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorLeft", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorRight", dialogue_CustomUtils.OnContinueDialogue);

        // Adds the one input necessary to continue - aka throwing an object in the Stage dialog
        DynamicInputController.InputController.AddEventToInput("Throw", dialogue_CustomUtils.OnContinueDialogue);

        // The dialogue map is turned back on.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, true);
    }

    // This event was created because selecting the water ball with your input in the selector process is what controls
    // Whether or not your character does on screen dialogue in the back
    // This turns off that event once the player has confirmed their selection
    public void throwNoDialogueAdvance()
    {
        // Removes the Throw binding added in throwObjectSelected.
        DynamicInputController.InputController.RemoveEventFromInput("Throw", dialogue_CustomUtils.OnContinueDialogue);
    }

    // This event waits until the player has switched so that the water ball is selected - it causes a couple frame delay
    public void waterBallSelected(InputActionEventData data)
    {
        // The 0.1 s wait lets the selector update currentlySelected before it is read.
        StartCoroutine(waitForWaterBallSelectionChange());
    }

    /// <summary>
    /// Shared alreadySelected gate; startLearningWaterSlap resets it for the ability step.
    /// </summary>
    IEnumerator waitForWaterBallSelectionChange()
    {
        // It does nothing when the double input has triggered this event
        if (alreadySelected == true)
        {
            // A second press, from the other selector direction bound to the same handler, is
            // ignored once waterball is chosen.
            yield break;
        }

        // Scaled time, so a paused game (timeScale 0) would stall this wait.
        yield return new WaitForSeconds(.1f);

        // Any other selection leaves all bindings as they are, so the player keeps cycling.
        if (throwSelectorController.currentlySelected.Equals("waterball"))
        {
            // Set before the bindings change, so presses that are still in their wait exit at the
            // gate.
            alreadySelected = true;

            // Remove these inputs from the current possible triggers
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorLeft", waterBallSelected);
            // The same handler was added for both directions in StartWaterTutorial.
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorRight", waterBallSelected);
            // Remove these inputs to prevent the player from accidentally changing their throwable in the order of the stage dialogue
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorLeft", luna.OnToggleSelectorLeft);
            // Luna's own selector handlers are removed as well; returnToDialogue adds them back.
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorRight", luna.OnToggleSelectorRight);
            // Luna's menu handler is removed too; startLearningWaterSlap adds it back.
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorMenu", luna.OnToggleSelectorMenu);

            // This triggers the throwable to only be the waterball without distracting dialogue
            DynamicInputController.InputController.AddEventToInput("Throw", dialogue_CustomUtils.OnContinueDialogue);

            // Continues immediately; the Throw binding added above advances the line after this
            // one.
            dialogue_CustomUtils.ContinueDialogue();
        }
    }

    // This method goes back to the dialogue and triggers more dialogue to teach the player about the water slap ability
    public void finishLearningWaterBall()
    {
        // The dialogue map is on and Luna's off, so only dialogue input works.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, true);

        // Luna's map is turned off here.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, false);
    }

    // This method enables the ability selector button press to allow the player to switch to waterslap
    public void startLearningWaterSlap()
    {
        // Reset so the ability-selector step can use the same double-press gate.
        alreadySelected = false;

        // The dialogue map is off, so the menu-button bindings below are what advance the
        // tutorial.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);

        // Luna's map is turned on.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);

        // The player has learned the waterslap now
        PlayerPrefs.SetString("Abilities", PlayerPrefs.GetString("Abilities") + ",waterslap");  

        // Removes the Throw continue binding left over from the waterball step.
        DynamicInputController.InputController.RemoveEventFromInput("Throw", dialogue_CustomUtils.OnContinueDialogue);

        // Advances to the next dialogue node upon pressing button to open ability selector
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorMenu", selectAbilitiesToggle);
        // Luna's own menu toggle is added back so the ability selector actually opens.
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorMenu", luna.OnToggleSelectorMenu);
    }

    // Method to select the ability to switch to waterslap
    public void selectAbilitiesToggle(InputActionEventData data)
    {
        // The 0.1 s wait lets the menu become active before it is checked.
        StartCoroutine(waitForSelectAbilitiesToggle());
    }

    // The coroutine is necessary as the second method runs before the first could update the state of the abilitySelectorController
    IEnumerator waitForSelectAbilitiesToggle()
    {
        // It does nothing when the double input has triggered this event
        if (alreadySelected == true)
        {
            // A second press is ignored after the first has been accepted.
            yield break;
        }

        // Real time is used because this step pauses the game, where scaled time would not
        // advance.
        yield return new WaitForSecondsRealtime(.1f);

        // Only when the ability selector menu is active does the dialogue continue
        if (abilitySelectorController.gameObject.activeInHierarchy == true)
        {
            // Set before the rebinding so presses that are still waiting exit.
            alreadySelected = true;

            // Blanket pauses the game (not just the menu selector)!
            SceneController.MySceneController.PauseGame();

            // Continues after PauseGame, so the next line shows with the game paused.
            dialogue_CustomUtils.ContinueDialogue();

            // Remove these inputs from the current possible triggers
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorMenu", selectAbilitiesToggle);
            // Next inputs are used when the player is learning again
            DynamicInputController.InputController.AddEventToInput("ToggleSelectorLeft", waterSlapSelected);
            // Either direction runs the waterslap check.
            DynamicInputController.InputController.AddEventToInput("ToggleSelectorRight", waterSlapSelected);
            DynamicInputController.InputController.AddEventToInput("ToggleSelectorLeft", luna.OnToggleSelectorLeft);
            DynamicInputController.InputController.AddEventToInput("ToggleSelectorRight", luna.OnToggleSelectorRight);
            // The menu toggle is removed so the selector stays open while choosing.
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorMenu", luna.OnToggleSelectorMenu);
        }
    }

    // Event to wait until the player has switched to the abilitySelected variable on the abilities - more than 2 frames
    public void waterSlapSelected(InputActionEventData data)
    {
        // Real-time wait, because the game is paused at this point.
        StartCoroutine(waitForWaterSlapSelected());
    }

    IEnumerator waitForWaterSlapSelected()
    {
        // Works with the game paused.
        yield return new WaitForSecondsRealtime(.1f);

        // Any other choice leaves the bindings in place so the player keeps selecting.
        if (abilitySelectorController.currentlySelected.Equals("waterslap"))
        {
            // Remove these inputs from the current possible triggers for thros
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorLeft", waterSlapSelected);
            // The check runs only once waterslap is chosen.
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorRight", waterSlapSelected);
            // Remove these inputs to prevent the player from accidentally changing their throwable in the order of the stage dialogue
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorLeft", luna.OnToggleSelectorLeft);
            // returnToDialogue restores these.
            DynamicInputController.InputController.RemoveEventFromInput("ToggleSelectorRight", luna.OnToggleSelectorRight);

            // This triggers the ability to continue the dialogue
            DynamicInputController.InputController.AddEventToInput("Melee", dialogue_CustomUtils.OnContinueDialogue);

            // This can be used for other methods of this script that are being triggered without the game being paused
            DynamicInputController.InputController.AddEventToInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);

            // Melee, MouseInteract and InteractMelee all advance; returnToDialogue removes all
            // three.
            DynamicInputController.InputController.AddEventToInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);

            // Debug output around the continue call.
            print("about to continue dialogue");
            dialogue_CustomUtils.ContinueDialogue();
            // Second debug line after the continue call.
            print("dialogue should have continued");


            // When the ability is selected for learning, that's also when you unpause the game
            SceneController.MySceneController.UnpauseGame();
        }
    }

    // Direct event to return dialogue to the next node that wasn't triggered with an event but a method OnClick
    public void returnToDialogue()
    {
        // Removes the ability to continue dialogue with attacking and clearing out of the way
        DynamicInputController.InputController.RemoveEventFromInput("Melee", dialogue_CustomUtils.OnContinueDialogue);
        // Removes the advance bindings added in waitForWaterSlapSelected.
        DynamicInputController.InputController.RemoveEventFromInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);
        // Third of the three advance bindings.
        DynamicInputController.InputController.RemoveEventFromInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);

        // Restores the ability for the player to switch their throwing object
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorLeft", luna.OnToggleSelectorLeft);
        // Restores the selector handlers removed during the tutorial.
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorRight", luna.OnToggleSelectorRight);
        // The menu toggle comes back as well.
        DynamicInputController.InputController.AddEventToInput("ToggleSelectorMenu", luna.OnToggleSelectorMenu);

        // Luna's map is off and the dialogue map on, so only dialogue input works.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, false);

        // The dialogue map is turned on last.
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, true);
    }

    // This method triggers the running out of water monologue with a regular check of the water % - will only trigger once
    public void runningOutOfWaterDialogueTrigger()
    {
        // Debug output of the current tutorial flag.
        print("running out of water (trying to trigger)..." + inTutorialSequence);
        // Blocked during the victory water tutorial; outside it, this runs every time it is
        // called.
        if (inTutorialSequence == false)
        {
            // Debug output when the monologue fires.
            print("running out of water is triggered!");
            // The saved flag is written here but not read in this file.
            PlayerPrefs.SetInt("MonologueWaterRunningOutPerformed", 1);

            // This triggers the running out of water dialogue if not in the tutorial
            StorypointMessenger.Messenger.RelayMessage("RunDialogue", "Monologue.RunningOutOfWater");
        }
    }

    // Used to disable the point where luna is able to collect water
    public void disableWaterCollection()
    {
        // Uses the controller taken in Start; it has no null check.
        playerWaterController.disableWaterCollection();
    }

    public void enableWaterCollection()
    {
        // Uses the controller taken in Start; it has no null check.
        playerWaterController.enableWaterCollection();
    }

    // Clint calls this method when he dies
    public void ResetScene()
    {
        // Reset the enemies in their last position after 3 seconds of Clint dying
        StartCoroutine(ResetSceneCoroutine());
    }

    // Clint calls this method when he dies
    public IEnumerator ResetSceneCoroutine()
    {
        // The enemy list is taken before the 3 s wait, so enemies spawned during the wait are
        // kept.
        GameObject[] currentEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        MusicManager.MyMusicManager.StopBattleMusic();
        // Battle music stops and the rest is softened for the wait; MusicFullVolume restores it.
        MusicManager.MyMusicManager.SoftenMusic();

        // Scaled time, so a paused game would stall the reset.
        yield return new WaitForSeconds(3f);

        // Before the bee rescue starts, the encounter is restaged and the enemies found above are
        // not destroyed.
        if (clintIsScared == true)
        {
            // Runs ClintIsScared again, which re-activates the bees and re-checks the two tasks.
            ClintIsScared();
        }
        else
        {
            // Otherwise every enemy found at the moment of death is removed.
            foreach(GameObject enemy in currentEnemies)
            {
                // Destroy is deferred to the end of the frame.
                Destroy(enemy);
            }
        }
        
        // Volume is restored only after the 3 s wait.
        MusicManager.MyMusicManager.MusicFullVolume();
    }

    #endregion

    #region Local Variables

    // This variable is used in methods touching the tree controller to change out the node to prompt the player to hit it
    string clintTreeDialogueNode = "Clint.ThisTree";

    #endregion
}
