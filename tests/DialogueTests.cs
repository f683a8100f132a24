/*
 * Tests for the Yarn dialogue setup. BuildDialogue wires a runner that has no text delay and does
 * not start by itself, player-pref variable storage, visited-node tracking, custom commands and a
 * storypoint messenger. It links these to the custom UI utilities and option buttons and adds two
 * speakers with bubble and alert anchors. Tests drive this through simulated actions and single
 * frames. They check the running node, the master and bubble text, where the bubble and alert are
 * parented, option toggling, camera and sprite commands, the locate-creature bubble loop and the
 * placeholder dialogue box.
 */
using System.Collections.Generic;
using Cinemachine;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;
using Xunit;

public class DialogueTests : GameTest
{
    /// <summary>
    /// Sits under the runner's transform; the story commands SetClintFriend and SaveDucky are
    /// expected to reach these private methods, and each call is recorded in order in heard.
    /// </summary>
    class Story : MonoBehaviour
    {
        public List<string> heard = new List<string>();
        void SetClintFriend() { heard.Add("SetClintFriend"); }
        void SaveDucky() { heard.Add("SaveDucky"); }
    }

    DialogueRunner runner;
    DialogueUI ui;
    Dialogue_CustomUtils utils;
    Text master;
    Story story;
    StorypointMessenger messenger;
    GameObject clint;
    GameObject[] options;

    /// <summary>
    /// Text speed 0 shows each line at once, and with startAutomatically off a node runs only when
    /// a test starts it; a null extra program is still placed in the script array.
    /// </summary>
    static DialogueRunner Runner(YarnProgram extra = null)
    {
        DialogueRunner r = Make<DialogueRunner>("DialogueRunner");
        r.dialogueUI = r.gameObject.AddComponent<DialogueUI>();
        ((DialogueUI)r.dialogueUI).textSpeed = 0;
        r.startAutomatically = false;
        r.yarnScripts = new[] { YarnProgram.FromFolder("Dialogue"), extra };
        return r;
    }

    /// <summary>
    /// Speakers need children with these exact names, because tests look them up by name: the
    /// bubble anchor two units above the speaker and the alert anchor at its origin.
    /// </summary>
    static GameObject Speaker(string name, Vector3 pos)
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        GameObject anchor = new GameObject("DialogueBubble_Transform");
        anchor.transform.SetParent(go.transform, false);
        anchor.transform.localPosition = new Vector3(0, 2, 0);
        new GameObject("DialogueAlert_Transform").transform.SetParent(go.transform, false);
        return go;
    }

    // The dialogue canvas as the scenes wire it.
    void BuildDialogue(YarnProgram extra = null)
    {
        Make<DynamicInputController>("Input");
        runner = Runner(extra);
        ui = (DialogueUI)runner.dialogueUI;
        runner.variableStorage = runner.gameObject.AddComponent<PlayerPrefVariableStorage>();
        NodeVisitedTracker tracker = runner.gameObject.AddComponent<NodeVisitedTracker>();
        // The tracker's runner field is private, so reflection sets it as the inspector would.
        SetField(tracker, "dialogueRunner", runner);
        runner.onNodeStart.AddListener(tracker.NodeStart);
        runner.onNodeComplete.AddListener(tracker.NodeComplete);
        runner.gameObject.AddComponent<CustomYarnCommands>().dialogueRunner = runner;
        story = Make<Story>("Story", runner.transform);
        messenger = Make<StorypointMessenger>("Messenger");
        Make<Global_Storypoints>("Global", messenger.transform).dialogueRunner = runner;

        utils = Make<Dialogue_CustomUtils>("Utils");
        utils.dialogueRunner = ui;
        master = Make<Text>("Master", utils.transform);
        utils.masterTextObject = master.gameObject;
        utils.dialogueBubble = new GameObject("Bubble");
        utils.dialogueContainerObject = new GameObject("Container");
        utils.speechBubbleText = Make<Text>("BubbleText");
        utils.dialogueAlert = new GameObject("Alert");
        utils.optionTracker = new GameObject("Options");
        // The option tracker starts off and is turned on only while options are shown, through the
        // listeners below.
        utils.optionTracker.SetActive(false);
        utils.toggleButtonContainer = new GameObject("Toggles");
        utils.toggleLeftButton = Make<Button>("Left", utils.toggleButtonContainer.transform);
        utils.toggleRightButton = Make<Button>("Right", utils.toggleButtonContainer.transform);
        // The left toggle starts hidden; the options test expects it active again once options
        // appear.
        utils.toggleButtonContainer.transform.GetChild(0).gameObject.SetActive(false);
        utils.continueButton = Make<Button>("Continue");
        options = new[] { Make<Button>("Option0").gameObject, Make<Button>("Option1").gameObject };
        utils.options = options;
        ui.optionButtons = new List<Button> { options[0].GetComponent<Button>(), options[1].GetComponent<Button>() };
        // Every line update is copied into the master text; setupOnLineStart runs after a line
        // finishes, and by then the bubble text is expected to equal the master text.
        ui.onLineUpdate.AddListener(t => master.text = t);
        ui.onLineFinishDisplaying.AddListener(utils.setupOnLineStart);
        ui.onOptionsStart.AddListener(() => { utils.optionTracker.SetActive(true); utils.setUpDialogueOptionUI(); });
        ui.onOptionsEnd.AddListener(() => utils.optionTracker.SetActive(false));
        // Clint's bubble anchor ends up at (0.5, 2, 0): his x of 0.5 plus the anchor's local y of
        // 2. Patchie, at x 5, is the target in the camera test.
        clint = Speaker("Clint", new Vector3(0.5f, 0, 0));
        Speaker("Patchie", new Vector3(5, 0, 0));
    }

    /// <summary>
    /// One frame after the press lets the listeners react before the next assertion.
    /// </summary>
    static void Press(string action)
    {
        InputSim.PressAction(action);
        Frame();
    }

    [Fact]
    public void InteractWithClintRunsHisNodeThroughBubblesAndMessages()
    {
        Build(() =>
        {
            BuildDialogue();
            PlayerCharacter luna = Make<PlayerCharacter>("Luna");
            luna.gameObject.AddComponent<Rigidbody2D>();
            luna.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            PlayerAlertTrigger alert = luna.gameObject.AddComponent<PlayerAlertTrigger>();
            alert.pcScript = luna;
            alert.utilScript = utils;
            alert.dialogueAlert = utils.dialogueAlert;
            clint.AddComponent<NPC>().talkToNode = "Clint.Saved";
            clint.AddComponent<BoxCollider2D>();
        });
        // A tenth of a second lets the overlap of Luna's trigger with Clint's collider register,
        // so the alert appears under Clint's alert anchor.
        Run(0.1f);
        Assert.True(utils.dialogueAlert.activeSelf);
        Assert.Equal(clint.transform.Find("DialogueAlert_Transform"), utils.dialogueAlert.transform.parent);

        // The story may leave the Dialogue map off; a talk started by Interact still continues
        DynamicInputController.InputController.EnableDisableInput(InputMap.Dialogue, false);
        Press("Interact");
        Assert.Equal("Clint.Saved", runner.CurrentNodeName);
        Assert.Equal("You chased off those bees! Thank you!", master.text.Trim());
        Assert.Equal(master.text, utils.speechBubbleText.text);
        // The bubble moves to Clint's bubble anchor, the (0.5, 2, 0) built by Speaker.
        Assert.Equal(new Vector3(0.5f, 2, 0), utils.dialogueBubble.transform.position);
        Assert.Equal(clint.transform.Find("DialogueBubble_Transform"), utils.dialogueContainerObject.transform.parent);

        // The second line appears only after a continue followed by another Interact.
        Press("ContinueDialogue");
        Press("Interact");
        Assert.Equal("I'm Clint. Let's be friends!", master.text.Trim());
        Press("ContinueDialogue");
        // Each later continue fires one story command, so heard grows by one entry per press and
        // the run ends after SaveDucky.
        Assert.Equal(new[] { "SetClintFriend" }, story.heard);
        Press("ContinueDialogue");
        Assert.Equal(new[] { "SetClintFriend", "SaveDucky" }, story.heard);
        Assert.False(runner.IsDialogueRunning);
    }

    [Fact]
    public void RunDialogueRelayAnswersVisitedAndPlayerPrefsVariables()
    {
        Build(() => BuildDialogue());
        Frame();
        // The relay starts the named node on the runner, and a frame must pass before its text
        // shows.
        messenger.RelayMessage("RunDialogue", "Clint.SleepingBag");
        Frame();
        Assert.Contains("I was napping", master.text);
        Press("ContinueDialogue");
        Assert.False(runner.IsDialogueRunning);
        // Running a node that has already been visited shows a different line.
        messenger.RelayMessage("RunDialogue", "Clint.SleepingBag");
        Frame();
        Assert.Contains("Still my sleeping bag", master.text);

        messenger.RelayMessage("RunDialogue", "Patchie.GameEnd");
        Frame();
        Assert.Contains("you missed a few", master.text);
        // The key keeps its dollar sign as the variable storage reads it, so setting it here
        // switches Patchie's ending to the all-targets branch.
        PlayerPrefs.SetInt("$luna_hit_all_targets", 1);
        messenger.RelayMessage("RunDialogue", "Patchie.GameEnd");
        Frame();
        Assert.Contains("You hit every single target", master.text);
    }

    [Fact]
    public void TogglesWrapAroundOptionsAndContinueChoosesTheShownOne()
    {
        Build(() => BuildDialogue());
        Frame();
        runner.StartDialogue("Patchie.Meet");
        Frame();
        // Two continues pass the opening lines and reach the choice, where only the first option
        // is shown.
        Press("ContinueDialogue");
        Press("ContinueDialogue");
        Assert.True(options[0].activeSelf);
        Assert.False(options[1].activeSelf);
        Assert.True(utils.toggleLeftButton.gameObject.activeSelf);

        // With two options, right from the last wraps to the first and left from the first wraps
        // to the last.
        Press("ToggleRight");
        Assert.True(options[1].activeSelf);
        Assert.False(options[0].activeSelf);
        Press("ToggleRight");
        Assert.True(options[0].activeSelf);
        Press("ToggleLeft");
        Assert.True(options[1].activeSelf);
        // Continue picks whichever option is shown, here the second; that moves to Patchie.Later
        // and closes the option tracker.
        Press("ContinueDialogue");
        Assert.Equal("Patchie.Later", runner.CurrentNodeName);
        Assert.False(utils.optionTracker.activeSelf);
        Assert.Contains("Suit yourself", master.text);
    }

    [Fact]
    public void CameraLookSetSpriteAndPanReachTheirTargets()
    {
        Camera cam = null;
        // A 1x1 sprite is enough, since only its identity is compared after setsprite.
        Sprite happy = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        Build(() =>
        {
            // The extra node runs camera_look and setsprite and then a line by Crow, a speaker
            // with no object in the scene.
            BuildDialogue(YarnProgram.FromText("title: Test.Commands\n---\n<<camera_look Patchie>>\n<<setsprite Clint happy>>\nCrow: Caw!\n===\n"));
            cam = Make<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            clint.AddComponent<SpriteRenderer>();
            clint.AddComponent<SpriteSwitcher>().sprites = new[] { new SpriteSwitcher.SpriteInfo { name = "happy", sprite = happy } };
            utils._mainCam = Make<CinemachineVirtualCamera>("Vcam");
            utils._characterPanCam = Make<CinemachineVirtualCamera>("PanVcam");
        });
        Frame();
        runner.StartDialogue("Test.Commands");
        Assert.Equal(happy, clint.GetComponent<SpriteRenderer>().sprite);
        // A speaker with no object in the scene still gets the bubble
        Assert.Equal("Caw!", utils.speechBubbleText.text.Trim());
        // From the camera at (0, 0, -10), Patchie at (5, 0, 0) lies along (5, 0, 10); camera_look
        // must point the forward vector that way, within 0.001.
        Vector3 toPatchie = (new Vector3(5, 0, 10)).normalized;
        Assert.True(Vector3.Distance(toPatchie, cam.transform.forward) < 0.001f);
        utils.panCameraToSpeakingNPC("Patchie");
        Assert.Equal("Patchie", utils._characterPanCam.Follow.name);
        // A higher priority than the main virtual camera is what makes the pan camera the live
        // one.
        Assert.True(utils._characterPanCam.Priority > utils._mainCam.Priority);
    }

    [Fact]
    public void LocateCreatureBubbleLoopsClintsCallUntilHeIsSeen()
    {
        LocateCreatureBubbleController bubble = null;
        DialogueRunner popups = null;
        int starts = 0;
        Build(() =>
        {
            Make<DynamicInputController>("Input");
            popups = Runner();
            RectTransform holder = Make<RectTransform>("Holder");
            bubble = Make<LocateCreatureBubbleController>("Bubble", holder);
            bubble.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
            bubble.dialogueRunnerPopups = popups;
            bubble.carat = Make<RectTransform>("Carat");
            bubble.carat.sizeDelta = new Vector2(20, 20);
            bubble.helpCanvas = Make<RectTransform>("Canvas");
            bubble.helpCanvas.sizeDelta = new Vector2(400, 400);
            bubble.luna = new GameObject("Luna").transform;
            bubble.clintDialogue = new GameObject("ClintDialogue").transform;
            bubble.clintDialogue.position = new Vector3(10, 0, 0);
            bubble.transform_parent = new GameObject("ClintBubbleParent");
            bubble.caret = new GameObject("Caret");
            bubble.caret_alt = new GameObject("CaretAlt");
            bubble.updateTime = 1;
        });
        // The listener is added before the first frame, so the start made on that frame is
        // counted.
        popups.onNodeStart.AddListener(n => starts++);
        Frame();
        Assert.Equal(1, starts);
        // After one frame the bubble sits at this fixed offset from its holder, before the
        // creature is seen.
        Assert.Equal(new Vector2(129.9f, 0), bubble.GetComponent<RectTransform>().anchoredPosition);
        // With updateTime 1, running 1.1 seconds starts Clint's call a second time, while the
        // Dialogue input map stays off.
        Run(1.1f);
        Assert.Equal(2, starts);
        Assert.False(InputSim.IsCategoryEnabled("Dialogue"));

        // Once the creature is on screen, the next update swaps to the alternate caret, moves the
        // holder under ClintBubbleParent and centres the bubble.
        bubble.SetCreatureIsOnScreen(true);
        Run(1.1f);
        Assert.False(bubble.caret.activeSelf);
        Assert.True(bubble.caret_alt.activeSelf);
        Assert.Equal(bubble.transform_parent.transform, bubble.transform.parent.parent);
        Assert.Equal(Vector2.zero, bubble.GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void PlaceholderLinesSizeTheBoxAndHideAfterTheLast()
    {
        Dialogue_UIController box = null;
        Build(() =>
        {
            box = Make<Dialogue_UIController>("Dialogue");
            Make<SpriteRenderer>("BackgroundImage", box.transform);
            Make<TextMeshPro>("Text", box.transform);
            box.dialogueBoxObject = new GameObject("Box");
        });
        // The box stays hidden after startup until the first toggle.
        Assert.False(box.dialogueBoxObject.activeSelf);
        box.toggleDialogue();
        TextMeshPro text = box.GetComponentInChildren<TextMeshPro>();
        SpriteRenderer bg = box.GetComponentInChildren<SpriteRenderer>();
        Assert.Equal("What's crackin'?", text.text);
        // The background is the rendered text size plus 4 by 2 of padding. It is shifted right by
        // half its width, so its left edge stays at the box origin.
        Assert.Equal(text.GetRenderedValues(false) + new Vector2(4, 2), bg.size);
        Assert.Equal(bg.size.x / 2, bg.transform.localPosition.x);
        // With the first toggle, these seven make eight lines shown; the ninth toggle hides the
        // box and a tenth starts again from the first line.
        for (int i = 0; i < 7; i++)
        {
            box.toggleDialogue();
        }
        box.toggleDialogue();
        Assert.False(box.dialogueBoxObject.activeSelf);
        box.toggleDialogue();
        Assert.Equal("What's crackin'?", text.text);
    }
}
