/*
 * Runs a scripted tutorial scene as a chain of steps, each moved along by a button press: slap,
 * throw, silhouettes, Luna alone, Luna dying, then a fade to black and the start of the game. Each
 * step's public handler starts a coroutine. That coroutine unbinds the current step's handlers,
 * waits waitTime seconds, then binds the next step's handler and the dialogue's OnContinueDialogue
 * to the same input actions, so one press advances both the dialogue and the scene. The input
 * bindings are the state the steps share. An AddEventToInput left without its matching remove in
 * the following step would let a press fire an earlier step again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class DreamTutorial : MonoBehaviour
{
    public Dialogue_CustomUtils dialogue_CustomUtils;
    public PlayerController playerController;
    private PlayerFighter playerFighter;
    /// <summary>
    /// Both are fetched from the playerController's GameObject in Start, so they are null until
    /// Start has run.
    /// </summary>
    private PlayerWaterController playerWaterController;

    public Transform lunaPos;

    /// <summary>
    /// Seconds each step waits before binding the next step's input; it also sets the length of the
    /// final fade.
    /// </summary>
    public float waitTime = 3f;
    public GameObject continueButton;
    public GameObject slapInstructions;
    public GameObject throwInstructions;

    public ColorAdjustmentController colorAdjustmentController;

    /// <summary>
    /// Its alpha is driven by the two fade coroutines at the end of the class.
    /// </summary>
    public SpriteRenderer silhouetteBlock;

    public CharacterAnimator lunaAnim;

    /// <summary>
    /// Turns dialogue input off and the Luna map on, and hides every prompt. It also unbinds the
    /// player's own throw handler, so throwing stays unavailable until the throw step binds it
    /// again. Water is set to infinity before the first step is scheduled.
    /// </summary>
    void Start()
    {
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);
        DynamicInputController.InputController.EnableDisableInput(InputMap.Luna, true);
        continueButton.SetActive(false);
        throwInstructions.SetActive(false);
        slapInstructions.SetActive(false);
        playerFighter = playerController.gameObject.GetComponent<PlayerFighter>();
        playerWaterController = playerController.gameObject.GetComponent<PlayerWaterController>();

        DynamicInputController.InputController.RemoveEventFromInput("Throw", playerController.OnThrow);
        playerWaterController.SetWater(Mathf.Infinity);

        StartCoroutine(WaitToStart());
    }

    /// <summary>
    /// Delays the first step by waitTime, then binds the slap step to the three melee and click
    /// actions. The slap prompt is shown only after its text has been passed through
    /// processDialogueTextForInputButtons.
    /// </summary>
    IEnumerator WaitToStart(){
        yield return new WaitForSeconds(waitTime);
        DynamicInputController.InputController.AddEventToInput("Melee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("Melee", GoToThrowStep);

        DynamicInputController.InputController.AddEventToInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("MouseInteract", GoToThrowStep);

        DynamicInputController.InputController.AddEventToInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("InteractMelee", GoToThrowStep);
        slapInstructions.GetComponent<Text>().text = DynamicInputController.InputController.processDialogueTextForInputButtons(slapInstructions.GetComponent<Text>().text);
        slapInstructions.SetActive(true);
    }

    /// <summary>
    /// Slaps in the direction from Luna's position toward the mouse's world point; for example,
    /// Luna at (0,0) and the mouse at (3,4) give the direction (0.6,0.8). A mouse exactly on Luna
    /// gives a zero vector, and Unity normalizes that to zero.
    /// </summary>
    public void GoToThrowStep(InputActionEventData data){

        Vector2 mpos = Camera.main.ScreenToWorldPoint(ReInput.controllers.Mouse.screenPosition);
        Vector2 lpos = new Vector2(lunaPos.position.x, lunaPos.position.y);

        playerFighter.WaterSlap((mpos-lpos).normalized);
        // StartCoroutine runs WaitToThrowStep right away up to its first yield, so the slap
        // bindings are already removed when this handler returns.
        StartCoroutine(WaitToThrowStep());
    }
    IEnumerator WaitToThrowStep(){
        
        DynamicInputController.InputController.RemoveEventFromInput("Melee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("Melee", GoToThrowStep);

        DynamicInputController.InputController.RemoveEventFromInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("MouseInteract", GoToThrowStep);

        DynamicInputController.InputController.RemoveEventFromInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("InteractMelee", GoToThrowStep);
        
        // Binds the player's throw again, which Start had removed, before the wait, so throwing
        // works while the throw prompt is still hidden.
        DynamicInputController.InputController.AddEventToInput("Throw", playerController.OnThrow);

        slapInstructions.SetActive(false);

        throwInstructions.GetComponent<Text>().text = DynamicInputController.InputController.processDialogueTextForInputButtons(throwInstructions.GetComponent<Text>().text);
        yield return new WaitForSeconds(waitTime);
        throwInstructions.SetActive(true);
        // The step handler shares the Throw action with the player's own OnThrow, so the press
        // that advances the tutorial also performs a throw.
        DynamicInputController.InputController.AddEventToInput("Throw", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("Throw", GoToSilhouettes);
        // The waterball is equipped only after the wait, at the same time as the prompt appears.
        playerFighter.EquipThrowItem("waterball");
    }
    public void GoToSilhouettes(InputActionEventData data){

        // Unequips the throw item, then runs the alpha fade alongside the step coroutine;
        // fadeInSilhouettes takes the block's alpha from 1 to 0 over about a second.
        playerFighter.EquipThrowItem("nothing");
        StartCoroutine(fadeInSilhouettes());
        StartCoroutine(WaitToSilhouettes());
    }
    IEnumerator WaitToSilhouettes(){
        DynamicInputController.InputController.RemoveEventFromInput("Throw", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("Throw", GoToSilhouettes);
        // Removing OnThrow here turns throwing off again for the rest of the scene.
        DynamicInputController.InputController.RemoveEventFromInput("Throw", playerController.OnThrow);

        throwInstructions.SetActive(false);
        yield return new WaitForSeconds(waitTime);
        // From this step on, the handlers listen on Interact instead of Melee, along with
        // MouseInteract and InteractMelee.
        DynamicInputController.InputController.AddEventToInput("Interact", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("Interact", GoToAlone);

        DynamicInputController.InputController.AddEventToInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("MouseInteract", GoToAlone);

        DynamicInputController.InputController.AddEventToInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("InteractMelee", GoToAlone);
        // The continue button is shown only while a step waits for input, and it is hidden at the
        // start of the next wait.
        continueButton.SetActive(true);

    }
    public void GoToAlone(InputActionEventData data){
        // fadeOutSilhouettes raises the block's alpha from 0 back to 1, reversing the fade started
        // by GoToSilhouettes.
        StartCoroutine(fadeOutSilhouettes());
        StartCoroutine(WaitToGoToAlone());
    }

    IEnumerator WaitToGoToAlone(){
        continueButton.SetActive(false);

        DynamicInputController.InputController.RemoveEventFromInput("Interact", GoToAlone);
        DynamicInputController.InputController.RemoveEventFromInput("MouseInteract", GoToAlone);
        DynamicInputController.InputController.RemoveEventFromInput("Interact", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);

        DynamicInputController.InputController.RemoveEventFromInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("InteractMelee", GoToAlone);
        yield return new WaitForSeconds(waitTime);

        DynamicInputController.InputController.AddEventToInput("Interact", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("Interact", GoToDying);
        DynamicInputController.InputController.AddEventToInput("MouseInteract", GoToDying);

        DynamicInputController.InputController.AddEventToInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("InteractMelee", GoToDying);

        continueButton.SetActive(true);
    }
    /// <summary>
    /// Plays Luna's death animation and sound at once; the bindings are swapped afterwards in
    /// WaitToGoToDying.
    /// </summary>
    public void GoToDying(InputActionEventData data){
        lunaAnim.Die();
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("LunaDie");
        StartCoroutine(WaitToGoToDying());
    }
    IEnumerator WaitToGoToDying(){
        continueButton.SetActive(false);

        DynamicInputController.InputController.RemoveEventFromInput("Interact", GoToDying);
        DynamicInputController.InputController.RemoveEventFromInput("MouseInteract", GoToDying);
        DynamicInputController.InputController.RemoveEventFromInput("Interact", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);

        DynamicInputController.InputController.RemoveEventFromInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("InteractMelee", GoToDying);
        yield return new WaitForSeconds(waitTime);

        DynamicInputController.InputController.AddEventToInput("Interact", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("Interact", EndScene);
        DynamicInputController.InputController.AddEventToInput("MouseInteract", EndScene);

        DynamicInputController.InputController.AddEventToInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.AddEventToInput("InteractMelee", EndScene);

        continueButton.SetActive(true);
    }

    /// <summary>
    /// Last step: advances the dialogue directly, unbinds every handler this scene added, then
    /// starts the fade out.
    /// </summary>
    public void EndScene(InputActionEventData data){
        dialogue_CustomUtils.ContinueDialogue();
        DynamicInputController.InputController.RemoveEventFromInput("Interact", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("MouseInteract", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("Interact", EndScene);
        DynamicInputController.InputController.RemoveEventFromInput("MouseInteract", EndScene);

        DynamicInputController.InputController.RemoveEventFromInput("InteractMelee", dialogue_CustomUtils.OnContinueDialogue);
        DynamicInputController.InputController.RemoveEventFromInput("InteractMelee", EndScene);
        StartCoroutine(WaitToEndScene());
    }
    IEnumerator WaitToEndScene(){
        // Passes waitTime minus 0.2 (2.8 with the default of 3) to the colour change, while the
        // scene change waits the full waitTime.
        colorAdjustmentController.ChangeColor(Color.black, waitTime-0.2f);
        yield return new WaitForSeconds(waitTime);
        SceneController.MySceneController.StartGame();
    }

    /// <summary>
    /// Raises alpha by Time.deltaTime each frame, so the fade takes about one second whatever
    /// waitTime is. The loop exits once alpha passes 1 without writing that value (for example
    /// 0.98, then 1.01), so the lines after the loop set alpha to exactly 1.
    /// </summary>
    public IEnumerator fadeOutSilhouettes(){
        float alpha = 0f;
        while(alpha < 1f){
            Color tempColor = silhouetteBlock.GetComponent<SpriteRenderer>().color;
            tempColor.a = alpha;
            silhouetteBlock.GetComponent<SpriteRenderer>().color = tempColor;
            alpha += 1.0f * Time.deltaTime;
            yield return null;
        }
        Color color = silhouetteBlock.GetComponent<SpriteRenderer>().color;
        color.a = 1f;
        silhouetteBlock.GetComponent<SpriteRenderer>().color = color;
    }

    /// <summary>
    /// Mirrors fadeOutSilhouettes: it lowers alpha from 1 to 0 over about a second, then pins it at
    /// exactly 0.
    /// </summary>
    public IEnumerator fadeInSilhouettes(){
        float alpha = 1f;
        while(alpha > 0f){
            Color tempColor = silhouetteBlock.GetComponent<SpriteRenderer>().color;
            tempColor.a = alpha;
            silhouetteBlock.GetComponent<SpriteRenderer>().color = tempColor;
            alpha -= 1.0f * Time.deltaTime;
            yield return null;
        }
        Color color = silhouetteBlock.GetComponent<SpriteRenderer>().color;
        color.a = 0f;
        silhouetteBlock.GetComponent<SpriteRenderer>().color = color;
    }
}
