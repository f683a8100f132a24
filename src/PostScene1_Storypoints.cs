/*
 * Restores the bottom-of-the-mountain scene to its finished state when the saved
 * HasCompletedWorld1 flag is 1, and does nothing otherwise. Awake switches off the first-visit
 * story manager, automatic dialogue, the broken barrier's enable trigger and the other scene-two
 * trigger, so none of them fire during startup. Start then moves Luna and Clint and swaps the
 * scenery through postWorldSetup and setClintHome. LeaveBottomOfTheMountain saves Luna's health
 * and water before fading out.
 */
using UnityEngine;
using Yarn.Unity;
using UnityEngine.Rendering.Universal;

public class PostScene1_Storypoints : MonoBehaviour
{
    public GameObject scene1Manager;
    public GameObject clintDuckCollection;
    public Transform clint_sceneCompleteDestination;
    public GameObject clint;
    public GameObject luna;
    public Transform luna_respawnPoint;
    public GameObject barrier_broken, barrier_unbroken;
    public GameObject river;
    public GameObject tutorialCrystal;
    public GameObject scene2Trigger;

    public GameObject otherScene2trigger;

    public DialogueRunner dialogueRunner;

    private void Awake() {
        
        if (PlayerPrefs.GetInt("HasCompletedWorld1")==1){
            // set static manager to off
            scene1Manager.GetComponent<Scene1_Storypoints>().enabled = false;
            // set dialogue runner to off
            dialogueRunner.startAutomatically = false;

            // Disabled in Awake, before postWorldSetup activates barrier_broken in Start, so its
            // OnEnable does not run when the object turns on.
            barrier_broken.GetComponent<StorypointOnEnable>().enabled = false;
            PlayerPrefs.SetInt("HasCup", 1);

            otherScene2trigger.SetActive(false);
        }
    }
    
    void Start()
    {
        if (PlayerPrefs.GetInt("HasCompletedWorld1")==1){
            scene1Manager.GetComponent<Scene1_Storypoints>().enabled = false;
            postWorldSetup();
            setClintHome();
        }
    }

    public void postWorldSetup(){
        luna.GetComponent<Transform>().position = luna_respawnPoint.position;
        barrier_broken.SetActive(true);
        barrier_unbroken.SetActive(false);
        river.GetComponent<StorypointOnTrigger>().enabled = false;

        // turn off light
        luna.GetComponentInChildren<Light2D>(true).gameObject.SetActive(false);
        // The true argument lets the search find lights that are already inactive; both the
        // light's object and the component itself are switched off.
        luna.GetComponentInChildren<Light2D>(true).enabled = false;
        clint.GetComponentInChildren<Light2D>(true).gameObject.SetActive(false);
        clint.GetComponentInChildren<Light2D>(true).enabled = false;

        tutorialCrystal.SetActive(false);
        scene2Trigger.SetActive(true);
    }

    public void setClintHome(){
        clint.SetActive(true);
        clint.GetComponent<Follower>().enabled = false;
        clint.GetComponent<NPC>().talkToNode = "Clint.ReturnIntro";
        clintDuckCollection.SetActive(true);
        clint.GetComponent<Transform>().position = clint_sceneCompleteDestination.position;
    }

    public void LeaveBottomOfTheMountain(){
        // Health and water are saved before the 3-second fade to GameScene1-1 begins.
        luna.gameObject.GetComponent<PlayerFighter>().SaveHealth();
        luna.gameObject.GetComponent<PlayerWaterController>().SaveWaterAmount();
        SceneController.MySceneController.FadeToNextScene("GameScene1-1", 3f);
    }
}
