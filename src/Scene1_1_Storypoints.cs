/*
 * Runs the story of this scene in order: a scripted berry drop, the crow fight, meeting Patchie, a
 * timed surf minigame, the walk toward town and a fainting sequence. Progress lives in PlayerPrefs
 * keys, which Start reads to choose characters, triggers and music. Steps hand control on by
 * method name: the fader, timer and Patchie receive strings such as TransitionToMinigame,
 * StartMinigame or EndMinigame that match methods here. The two minigame flags decide what
 * ResetScene does when the player must be reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.Rendering.Universal;
using Yarn.Unity;

public class Scene1_1_Storypoints : MonoBehaviour, IStorypoints
{
    // this scene is odd because so much of the story is building up to this, while building up to the next game scene
    // here are the characters we need
    public GameObject crow;
    public PlayerFighter luna;
    public GameObject patchie;
    public CameraZoom lunaCam;
    public GameObject crowMusic, patchieMusic, surfMusic, creepyMusic; // MUSIC
    public GameObject patchieSequenceTrigger;
    public Transform patchieEndingLocation; // where patchie goes after surfing game
    public GameObject targets;
    public GameObject minigameBounds;
    public Transform MinigameTarget_patchie;
    public Transform MinigameTarget_luna;
    public Transform MinigameEndLocation_patchie;

    // surf game
    public MinigameScoreController minigameScoreController;
    public GameObject scoreDisplay;
    /// <summary>
    /// True from StartMinigame until the minigame ends; while set, ResetScene stops the timer and
    /// takes the cleanup path instead of a plain reset.
    /// </summary>
    public bool currentlyPlayingMinigame;
    /// <summary>
    /// Once set, ResetScene goes straight to the poison sequence instead of resetting the crow.
    /// </summary>
    public bool minigameComplete;
    public Timer timer;
    public CinemachineVirtualCamera _mainCam;
    public CinemachineVirtualCamera _minigameCam;
    public FadeToBlackController fader;
    public float minigameTime;

    // dialogue
    public DialogueRunner dialogueRunner;
    public DialogueRunner dialogueRunnerPopups;
    public DialogueUI dialogueUIPopups;

    // poison sequence
    public Transform patchie_PoisonSequenceLocation;
    public Transform luna_PoisonSequenceLocation;
    public GameObject poisonSequenceBlackout;
    public GameObject crosshairs;

    public GameObject berry;
    public GameObject crowAttackTrigger;
    public GameObject minigameWaterCollider;


    private void Start()
    {
        // These three keys are zeroed before any check below, so on each Start the checks read
        // them as not done; IsReadyToGoToTown is not reset here and can carry over.
        PlayerPrefs.SetInt("LunaBerryDemoComplete", 0);
        PlayerPrefs.SetInt("CrowDefeated", 0);
        PlayerPrefs.SetInt("HasPlayedMinigame", 0);

        // Both colliders start disabled; CrowIsDefeated enables the Patchie trigger and
        // StartWalkingToTown enables the ending collider.
        patchieSequenceTrigger.GetComponent<Collider2D>().enabled = false;
        patchie.SetActive(false);
        patchieEndingLocation.GetComponent<Collider2D>().enabled = false;

        if (PlayerPrefs.GetInt("LunaBerryDemoComplete") != 1)
        {
            // first time through, play demo
            StartCoroutine(LunaBerryDemo());
        }
        else{
            // turn off berry
            if (berry != null)
            {
                berry.SetActive(false);
            }
            if (PlayerPrefs.GetInt("CrowDefeated") != 1)
            {
                // play crow music
                MusicManager.MyMusicManager.PlayOtherMusicEvent(crowMusic);
            }
        }

        // if crow is defeated already, switch mode
        if (PlayerPrefs.GetInt("CrowDefeated") == 1){
            // play main music
            if (PlayerPrefs.GetInt("HasPlayedMinigame") != 1)
            {
                MusicManager.MyMusicManager.StartMainMusic();
            }
            crowAttackTrigger.SetActive(false);
            patchieSequenceTrigger.GetComponent<Collider2D>().enabled = true;
        }

        // if player has played the minigame before
        if (PlayerPrefs.GetInt("HasPlayedMinigame") == 1){
            patchie.SetActive(true);
            patchie.GetComponent<NPC>().talkToNode = "Patchie.GameEnd";

            // play patchie music
            if (PlayerPrefs.GetInt("IsReadyToGoToTown") != 1)
            {
                MusicManager.MyMusicManager.PlayOtherMusicEvent(patchieMusic);
            }

            // move patchie to follow luna
            patchie.GetComponent<Follower>().ChangeTarget(luna.transform, true);

            // unpause luna magic reduction
            luna.GetComponent<PlayerFighter>().poisonPaused = false;

            minigameWaterCollider.SetActive(false);

            // maybe i want to leave this considering i want players to be able to return to this area even if they win the minigame
            patchieSequenceTrigger.GetComponent<Collider2D>().enabled = false;
        }

        // When the town walk was already begun, Patchie is sent to the ending location with the
        // same ReadyToGoToTown callback name that StartWalkingToTown uses, and given the
        // ready-to-go dialogue.
        if (PlayerPrefs.GetInt("IsReadyToGoToTown") == 1){
            patchie.SetActive(true);
            patchie.GetComponent<Patchie>().GoHere(patchieEndingLocation, false, "ReadyToGoToTown", Facing.Right);
            patchie.GetComponent<NPC>().talkToNode = "Patchie.ReadyToGo";
            // post sequence, only par/patchie here
            MusicManager.MyMusicManager.StartMainMusic();
            patchieEndingLocation.GetComponent<Collider2D>().enabled = true;
        }





        // initial environment setup
        scoreDisplay.SetActive(false);
        targets.SetActive(false);
        poisonSequenceBlackout.SetActive(false);
    }

    /// <summary>
    /// Locks Luna's input while the berry falls: a 1.5 s wait, one downward push of (0, -7) from
    /// (0, -1) times 7, 0.28 s to the hit sound, then 0.75 s before input returns, about 2.53 s in
    /// all. Crow music starts and the demo is marked done only at the end.
    /// </summary>
    private IEnumerator LunaBerryDemo(){
        
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, false);
        yield return new WaitForSeconds(1.5f);
        berry.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -1)*7f, ForceMode2D.Force);
        yield return new WaitForSeconds(0.28f);
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("LunaHit");
        yield return new WaitForSeconds(.75f);
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);
        MusicManager.MyMusicManager.PlayOtherMusicEvent(crowMusic);
        PlayerPrefs.SetInt("LunaBerryDemoComplete", 1);
    }

    /// <summary>
    /// Sets the crow following and moving to its next point and zooms Luna's camera to size 9; the
    /// task appears 2 s later through CrowTaskSet.
    /// </summary>
    public void CrowAttack(){
        crow.GetComponent<Follower>().enabled = true;
        crow.GetComponent<DestinationMovement>().GoToNextPoint();
        lunaCam.ZoomToSize(9f);
        StartCoroutine(CrowTaskSet());
        
    }

    private IEnumerator CrowTaskSet()
    {
        yield return new WaitForSeconds(2f);
        PlayerTasks.Tasks.AddTask("Defeat the crow!", "CrowIsDefeated");
    }

    /// <summary>
    /// Enables the collider on patchieSequenceTrigger and stores CrowDefeated as 1, which Start
    /// checks.
    /// </summary>
    public void CrowIsDefeated(){
        MusicManager.MyMusicManager.StartMainMusic();
        patchieSequenceTrigger.GetComponent<Collider2D>().enabled = true;
        PlayerPrefs.SetInt("CrowDefeated", 1);
    }

    public void MeetPatchie()
    {
        MusicManager.MyMusicManager.PlayOtherMusicEvent(patchieMusic);
        patchie.SetActive(true);

        // set patchie to follow luna
        patchie.GetComponent<NPC>().talkToNode = "Patchie.Meet";
        patchie.GetComponent<Follower>().ChangeTarget(luna.transform, true);
        patchie.GetComponent<Follower>().enabled = true;
    }

    /// <summary>
    /// Begins the chain PlaySurfGame, TransitionToMinigame, StartMinigame, EndMinigame, then
    /// PatchieEndGameSequence, each link passed by name to the fader or the timer.
    /// </summary>
    public void PlaySurfGame(){
        PlayerTasks.Tasks.AddTask("Play this ridiculous squirrel game", "");
        MusicManager.MyMusicManager.StopOtherMusicEvent(patchieMusic, false);
        
        // Set patchie to not have dialogue
        patchie.GetComponent<NPC>().talkToNode = "";

        // run minigame
        fader.fadeToBlack(0.015f, false, "TransitionToMinigame");
    }

    public void TransitionToMinigame(){
        StartCoroutine(TransitionToMinigameRoutine());
    }

    private IEnumerator TransitionToMinigameRoutine(){
        yield return new WaitForSeconds(1f);
        MinigameSceneSetup();
        // Puts the minigame camera one priority above the main one, for example 10 becomes 11, so
        // Cinemachine switches to it while the screen is black.
        _minigameCam.Priority = _mainCam.Priority + 1;
        PlayerPrefs.SetInt("HasPlayedMinigame", 0);
        fader.fadeBackIn(0.02f, "StartMinigame");
    }

    public void StartMinigame(){
        MusicManager.MyMusicManager.PlayOtherMusicEvent(surfMusic);
        // Pauses Luna's poison drain for the length of the game; PatchieEndGameSequence unpauses
        // it.
        luna.GetComponent<PlayerFighter>().poisonPaused = true;

        currentlyPlayingMinigame = true;
        scoreDisplay.SetActive(true);
    
        // start timer
        timer.startTimer(minigameTime, "EndMinigame");

        // start patchie minigame
        patchie.GetComponent<Patchie>().StartMinigame();

        
    }

    // starts the sequence where the story transitions into postMinigameSequence
    public void EndMinigame(){
        
        // set dialogue variables
        PlayerPrefs.SetInt("$mini_game_over", 1);
        patchie.GetComponent<Patchie>().EndMinigame();

        MusicManager.MyMusicManager.StopOtherMusicEvent(surfMusic, false);

        // The fade is given PatchieEndGameSequence as its next step, while the flags below are set
        // at once.
        fader.fadeToBlack(0.015f, true, "PatchieEndGameSequence");

        // set scene variables here
        currentlyPlayingMinigame = false;
        minigameBounds.SetActive(false);
        scoreDisplay.SetActive(false);
        minigameComplete = true;
        // A score of exactly 5 stores 1 for $luna_hit_all_targets; any other score, such as 4,
        // stores 0.
        if (minigameScoreController.getScore()==5)
        {
            PlayerPrefs.SetInt("$luna_hit_all_targets", 1);
        }
        else{
            PlayerPrefs.SetInt("$luna_hit_all_targets", 0);
        }

        // set spot in story that says such
        PlayerPrefs.SetInt("HasPlayedMinigame", 1);
    }

    // cleanup in case of reset
    public void EndMinigameCleanup(){
        
        // Does the same work as EndMinigame without the fade, the $mini_game_over key or stopping
        // surf music, and runs PatchieEndGameSequence directly; ResetSceneCoroutine calls it 3 s
        // after a reset during the game.
        patchie.GetComponent<Patchie>().EndMinigame();

        // set scene variables here
        currentlyPlayingMinigame = false;
        minigameBounds.SetActive(false);
        scoreDisplay.SetActive(false);

        minigameComplete = true;
        if (minigameScoreController.getScore()==5)
        {
            PlayerPrefs.SetInt("$luna_hit_all_targets", 1);
        }
        else{
            PlayerPrefs.SetInt("$luna_hit_all_targets", 0);
        }


        // realistically need to trigger this right now
        PatchieEndGameSequence();

        // set spot in story that says such
        PlayerPrefs.SetInt("HasPlayedMinigame", 1);
    }

    /// <summary>
    /// Setting the minigame camera to priority 0 hands the view back to the main camera as long as
    /// that camera's priority is above 0; Patchie and Luna are placed at the end spots and Patchie
    /// follows Luna again.
    /// </summary>
    public void PatchieEndGameSequence(){
        // switch cameras
        _minigameCam.Priority = 0;
        MusicManager.MyMusicManager.PlayOtherMusicEvent(patchieMusic);
        minigameWaterCollider.SetActive(false);
        patchie.GetComponent<NPC>().talkToNode = "Patchie.GameEnd";

        patchie.transform.position = MinigameEndLocation_patchie.position;
        luna.transform.position = MinigameTarget_luna.position;
        patchie.GetComponent<Follower>().ChangeTarget(luna.transform, true);

        // unpause luna magic reduction
        luna.GetComponent<PlayerFighter>().poisonPaused = false;

        // Marks this part of the world finished and completes the surf task by its exact text.
        PlayerPrefs.SetInt("HasCompletedWorld1-1", 1);
        PlayerTasks.Tasks.UpdateTask("Play this ridiculous squirrel game");
    }

    /// <summary>
    /// Patchie heads to patchieEndingLocation with ReadyToGoToTown as its callback name; the ending
    /// collider is enabled and IsReadyToGoToTown is stored for Start.
    /// </summary>
    public void StartWalkingToTown(){
        luna.GetComponent<PlayerFighter>().GetPoisoned(1f, 0.1f);
        PlayerTasks.Tasks.AddTask("Follow Patchie to town", "");
        patchie.GetComponent<NPC>().talkToNode = "";
        patchie.GetComponent<Patchie>().GoHere(patchieEndingLocation, false, "ReadyToGoToTown", Facing.Right);
        patchieEndingLocation.GetComponent<Collider2D>().enabled = true;
        PlayerPrefs.SetInt("IsReadyToGoToTown", 1);
    }

    public void ReadyToGoToTown(){
        // change patchie dialogue
        patchie.GetComponent<NPC>().talkToNode = "Patchie.ReadyToGo";
    }

    public void TriggerPoisonedSequence(){
        MusicManager.MyMusicManager.PlayOtherMusicEvent(creepyMusic);
        // FindGameObjectsWithTag returns only active objects, so any Vitals object already
        // inactive is left as it is.
        GameObject[] vitals = GameObject.FindGameObjectsWithTag("Vitals");
        foreach (GameObject vital in vitals)
        {
            vital.SetActive(false);
        }
        poisonSequenceBlackout.SetActive(true);
        crosshairs.SetActive(false);

        // remove magic "bar"
        PlayerPrefs.SetFloat("CurrentHealth", .5f);

        // set parents
        GameObject sceneContainer = GameObject.Find("Main Camera");
        // Requires an active object named Main Camera; Luna and Patchie become its children so
        // they move with it.
        luna.GetComponent<Transform>().SetParent(sceneContainer.GetComponent<Transform>());
        patchie.GetComponent<Transform>().SetParent(sceneContainer.GetComponent<Transform>());

        // Positions are set after parenting and are world positions, so both land on the sequence
        // markers wherever the camera is.
        luna.GetComponent<Transform>().position = luna_PoisonSequenceLocation.position;
        patchie.GetComponent<Transform>().position = patchie_PoisonSequenceLocation.position;
        // start that sequence dialogue
        dialogueRunner.startNode = "Patchie.LunaFaints"; 
        dialogueRunner.StartDialogue(dialogueRunner.startNode);
    }

    /// <summary>
    /// Of the two exits here, only this one saves Luna's health before fading; GoToSquirrelTown
    /// fades to GameScene2 without saving.
    /// </summary>
    public void GoToScene1(){
        luna.gameObject.GetComponent<PlayerFighter>().SaveHealth();
        SceneController.MySceneController.FadeToNextScene("GameScene1", 3f);
    }

    public void GoToSquirrelTown(){
        SceneController.MySceneController.FadeToNextScene("GameScene2", 3f);
    }

    /// <summary>
    /// Picks one of three resets: during the minigame it stops the timer without firing EndMinigame
    /// and cleans up after a delay; after the minigame it runs the poison sequence at once;
    /// otherwise it resets the crow.
    /// </summary>
    public void ResetScene(){
        // reset scene if needed
        // this script named is a lie to consider this script to be the IStorypoints for the dialogue mask manager
        if (currentlyPlayingMinigame)
        {
            timer.stopTimerWithoutEventTrigger();
            StartCoroutine(ResetSceneCoroutine("MinigameCleanupNeeded"));
        }
        else if (minigameComplete){
            TriggerPoisonedSequence();
        }
        else{
            StartCoroutine(ResetSceneCoroutine(null));
        }
    }

    /// <summary>
    /// Every branch first stops battle music and softens the rest; with MinigameCleanupNeeded,
    /// Luna's respawn point moves to the minigame spot before the 3 s wait, and with null the crow
    /// is reset and music restored after 3 s.
    /// </summary>
    public IEnumerator ResetSceneCoroutine(String cleanupNeeded){
        MusicManager.MyMusicManager.StopBattleMusic();
        MusicManager.MyMusicManager.SoftenMusic();
        if (cleanupNeeded == "MinigameCleanupNeeded")
        {
            // if there's cleanup needed, set respawn point now
            luna.GetComponent<PlayerController>().respawnPoint = MinigameTarget_luna;
            yield return new WaitForSeconds(3f);
            EndMinigameCleanup();
        }
        else if (cleanupNeeded == "TriggerPoisonSequence"){
            TriggerPoisonedSequence();
        }
        else{// mostly this is for the crow
            yield return new WaitForSeconds(3f);
            crow.GetComponent<CrowController>().Reset();
            MusicManager.MyMusicManager.MusicFullVolume();
        }
    }

    /// <summary>
    /// Same as the null case of the overload above: a 3 s pause, then the crow reset and full music
    /// volume.
    /// </summary>
    public IEnumerator ResetSceneCoroutine(){
        MusicManager.MyMusicManager.StopBattleMusic();
        MusicManager.MyMusicManager.SoftenMusic();
        yield return new WaitForSeconds(3f);
        crow.GetComponent<CrowController>().Reset();
        MusicManager.MyMusicManager.MusicFullVolume();
    }

    // EVENTS
    private void MinigameSceneSetup(){
        // Called from TransitionToMinigameRoutine while the screen is black, so targets, bounds
        // and both characters are in place before the fade back in.
        targets.SetActive(true);
        minigameBounds.SetActive(true);
        luna.transform.position = MinigameTarget_luna.position;
        patchie.transform.position = MinigameTarget_patchie.position;
    }

    private void IncreaseMinigameScore(){
        minigameScoreController.increaseScore();
    }

    
}
