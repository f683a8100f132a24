/*
 * Runs the first mountain scene's story manager end to end against a scene built in code.
 * StoryTest records every error or exception logged from construction until disposal. It builds
 * the shared managers and a dialogue runner whose shown lines are recorded, and gives helpers for
 * Luna, walking characters, post-processing volumes and marker points. Scene1StoryTests wires a
 * Scene1_Storypoints with all its references. Each test then drives it through task updates,
 * relayed storypoints, timed runs and Talk, checks tasks, inventory, saved prefs, input maps and
 * active objects, and finally asserts that nothing was logged as an error.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using FMODUnity;
using Pathfinding;
using Rewired;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity;

// Scene pieces the story managers reach: singletons, the dialogue runner with <<message>>, Luna, NPCs.
public abstract class StoryTest : GameTest, IDisposable
{
    /// <summary>
    /// errors gets the message plus stack trace of each logged error or exception. lines gets every
    /// text the dialogue UI reports through onLineUpdate, so tests can assert on what a character
    /// said.
    /// </summary>
    protected readonly List<string> errors = new List<string>(), lines = new List<string>();
    protected StorypointMessenger messenger;
    protected DialogueRunner runner;
    protected DialogueUI ui;
    protected Dialogue_CustomUtils utils;
    protected PlayerController luna;

    /// <summary>
    /// Subscribing in the constructor means errors raised while the scene is being built are caught
    /// too; the matching unsubscribe is in Dispose.
    /// </summary>
    protected StoryTest() { Application.logMessageReceived += OnLog; }

    /// <summary>
    /// Explicit implementation that first removes the handler from the static log event, so this
    /// instance stops collecting, and then calls the accessible Dispose.
    /// </summary>
    void IDisposable.Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Dispose();
    }

    void OnLog(string message, string trace, LogType type)
    {
        // Warnings and plain log messages are ignored, so only errors and exceptions can make
        // NoErrors fail.
        if (type == LogType.Error || type == LogType.Exception)
        {
            errors.Add(message + trace);
        }
    }

    /// <summary>
    /// Creates the manager objects the story code reaches. It then puts the whole dialogue stack
    /// (UI, runner, variable storage, custom commands and utils) on the same GameObject as the
    /// StorypointMessenger.
    /// </summary>
    protected void Globals()
    {
        Make<DynamicInputController>("Input");
        Make<PlayerTasks>("Tasks");
        Make<Inventory>("Inventory");
        Make<AlertDisplay>("Alerts");
        Make<FriendsManager>("Friends");
        Make<SoundEffectsPlayer>("Sfx");
        Make<SceneController>("Scenes");
        // The main music emitter is made as a child of the music manager's object and assigned as
        // its musicPlayer.
        MusicManager music = Make<MusicManager>("Music");
        music.musicPlayer = Make<StudioEventEmitter>("MainMusic", music.transform);
        messenger = Make<StorypointMessenger>("Story");
        GameObject m = messenger.gameObject;
        ui = m.AddComponent<DialogueUI>();
        // With a text speed of zero the Yarn dialogue UI shows each line whole instead of typing
        // it out, so Talk can finish a line per step.
        ui.textSpeed = 0;
        runner = m.AddComponent<DialogueRunner>();
        runner.dialogueUI = ui;
        // Nodes are started by Talk or by the story code under test, so the runner must not start
        // one by itself.
        runner.startAutomatically = false;
        runner.yarnScripts = new[] { YarnProgram.FromFolder("Dialogue") };
        runner.variableStorage = m.AddComponent<PlayerPrefVariableStorage>();
        // Every line the UI updates is appended to lines; the surf test later looks for one exact
        // Patchie line in it.
        ui.onLineUpdate.AddListener(lines.Add);
        m.AddComponent<CustomYarnCommands>().dialogueRunner = runner;
        utils = m.AddComponent<Dialogue_CustomUtils>();
        utils.dialogueRunner = ui;
    }

    /// <summary>
    /// Each call makes a new Volume whose profile already holds enabled Vignette and
    /// ColorAdjustments overrides, then adds controller T to that object. Luna therefore gets one
    /// separate volume for the colour controller and one for the vignette controller.
    /// </summary>
    protected static T Volume<T>() where T : Component
    {
        Volume v = Make<Volume>("Volume");
        v.profile.Add<Vignette>(true);
        v.profile.Add<ColorAdjustments>(true);
        return v.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Makes a UI object with an Image and a child Fill image. Luna's fighter and water components
    /// receive these as their heart and drop icon objects.
    /// </summary>
    static GameObject Icon(string name)
    {
        GameObject icon = new GameObject(name, typeof(RectTransform), typeof(Image));
        new GameObject("Fill", typeof(RectTransform), typeof(Image)).transform.SetParent(icon.transform);
        return icon;
    }

    /// <summary>
    /// Builds a character and adds Rigidbody2D, Animator, CharacterAnimator, Seeker, Follower and
    /// NPC, each only if the object lacks it. NPC is skipped when T is PlayerController. Every
    /// walker also gets a child holding a URP Light2D.
    /// </summary>
    protected static T Walker<T>(string name) where T : Component
    {
        T c = Make<T>(name);
        GameObject g = c.gameObject;
        foreach (Type t in new[] { typeof(Rigidbody2D), typeof(Animator), typeof(CharacterAnimator), typeof(Seeker), typeof(Follower), typeof(NPC) })
        {
            // Example: Walker<PlayerController>("Luna") gets everything except NPC, while
            // Walker<Clint> and Walker<EnemyController> get NPC as well, unless it is already
            // present.
            if (g.GetComponent(t) == null && (t != typeof(NPC) || !(c is PlayerController)))
            {
                g.AddComponent(t);
            }
        }
        // The Scene1 test later finds this child through GetComponentInChildren<Light2D>(true) and
        // checks that the story turns it on at the barrier and off at the sendoff.
        new GameObject("Light", typeof(Light2D)).transform.SetParent(g.transform);
        return c;
    }

    /// <summary>
    /// Builds Luna as a walker tagged Player with fighter and water components, wires their HUD and
    /// screen-effect references, and stores her in the luna field for later helpers and tests.
    /// </summary>
    protected PlayerController Luna()
    {
        luna = Walker<PlayerController>("Luna");
        GameObject g = luna.gameObject;
        g.tag = "Player";
        PlayerFighter f = g.AddComponent<PlayerFighter>();
        PlayerWaterController w = g.AddComponent<PlayerWaterController>();
        f.heartPF = Icon("Heart");
        w.waterDropPF = Icon("Drop");
        // The heart and water HUDs share one RectTransform as their start point, cast from the
        // transform of a new object created with RectTransform.
        f.healthDisplayStartPoint = w.waterDisplayStartPoint = (RectTransform)new GameObject("Hud", typeof(RectTransform)).transform;
        f.crossHairs = Make<SpriteRenderer>("Crosshairs").transform;
        f.luna = luna.transform;
        // Health is set through SetField to 5, so the death test's single adjustment of -5 brings
        // it to 0.
        SetField(f, "health", 5f);
        f.spriteRenderer = g.AddComponent<SpriteRenderer>();
        f.cameraColorPostProcessor = Volume<ColorAdjustmentController>();
        w.vignette = Volume<VignetteController>();
        w.waterContainerIcon = Make<Image>("ContainerIcon").gameObject;
        luna.respawnPoint = new GameObject("Respawn").transform;
        return luna;
    }

    /// <summary>
    /// Marker at (x, 0, 0); tests compare characters' x positions against these x values.
    /// </summary>
    protected static Transform Spot(string name, float x)
    {
        Transform t = new GameObject(name).transform;
        t.position = new Vector3(x, 0, 0);
        return t;
    }

    // Runs a node as the player reads it, line after line, until it ends.
    protected void Talk(string node = null)
    {
        // With no node, Talk keeps stepping through whatever dialogue the story code has already
        // started.
        if (node != null)
        {
            runner.StartDialogue(node);
        }
        // At most 40 steps. Each step picks the first option if options are shown, completes the
        // current line and advances one frame. The assert below fails if a node is still running
        // after 40 steps, instead of looping forever.
        for (int i = 0; i < 40 && runner.IsDialogueRunning; i++)
        {
            if (ui.CurrentOptions != null)
            {
                ui.SelectOption(0);
            }
            ui.MarkLineComplete();
            Frame();
        }
        Assert.False(runner.IsDialogueRunning);
    }

    /// <summary>
    /// The failure message lists every collected error, one per line.
    /// </summary>
    protected void NoErrors() => Assert.True(errors.Count == 0, string.Join("\n", errors));

    /// <summary>
    /// Relays through the static StorypointMessenger.Messenger rather than the messenger field.
    /// </summary>
    protected static void Relay(string storypoint) => StorypointMessenger.Messenger.RelayMessage(storypoint);

    /// <summary>
    /// Asks InputSim whether the category with the map's enum name is enabled, for example "Luna",
    /// "UI" or "Dialogue".
    /// </summary>
    protected static bool On(InputMap map) => InputSim.IsCategoryEnabled(map.ToString());

    protected static PlayerTasks Tasks => PlayerTasks.Tasks;
}

/// <summary>
/// Each test builds scene 1 with Scene1 and plays one part of its story, asserting the state the
/// manager leaves behind.
/// </summary>
public class Scene1StoryTests : StoryTest
{
    Scene1_Storypoints s;
    GameObject clint, bees;

    /// <summary>
    /// Builds the whole first scene inside one Build callback and then advances one frame. extra
    /// runs last inside that callback, so it can add objects or replace references after every
    /// field of the manager has been set.
    /// </summary>
    void Scene1(Action extra = null)
    {
        Build(() =>
        {
            Globals();
            Luna();
            Clint c = Walker<Clint>("Clint");
            c.gameObject.AddComponent<AllyAttacker>();
            c.safePoint = Spot("Safe", -20);
            c.luna = luna.GetComponent<PlayerFighter>();
            c.clintMusic = new GameObject("ClintMusic");
            clint = c.gameObject;
            bees = Walker<EnemyController>("Bees").gameObject;
            bees.tag = "Enemy";
            // The bees start inactive; the second test checks that only finishing both opening
            // tasks activates them.
            bees.SetActive(false);
            s = Make<Scene1_Storypoints>("Scene1", messenger.transform);
            s.dialogueRunner = runner;
            s.dialogue_CustomUtils = utils;
            s.luna = luna;
            s.clint = clint;
            s.firstBees = bees;
            s.clickBlockerPanel = new GameObject("Blocker");
            s.mapButton = Make<Button>("Map");
            s.tasksButton = Make<Button>("TasksButton");
            s.helpBubble = new GameObject("Help");
            s.helpBubble.SetActive(false);
            s.sleepingBag = Make<NPC>("SleepingBag").gameObject;
            s.firstTree = Make<TreeHit>("Tree").transform;
            // The tree's TreeHit starts disabled so the test can see the story enable it after
            // Clint.Saved.
            s.firstTree.GetComponent<TreeHit>().enabled = false;
            s.clintTarget = Spot("UnderTree", 4);
            s.lunaTarget = Spot("LunaTree", 3);
            s.clintFarAwayTarget = Spot("River", 12);
            s.clintBarrierBreakSpot = Spot("BarrierSpot", 14);
            s.waterTutorialLocation = Spot("WaterTutorial", 2);
            s.barrierClintTarget = new GameObject("BarrierTarget");
            s.barrier = Make<BreakableObject>("Barrier");
            s.barrier.maxHP = 3;
            s.barrier.broken = new GameObject("Broken");
            s.barrier.unbroken = new GameObject("Unbroken");
            // The barrier, with 3 max HP, starts disabled; the river meeting is expected to enable
            // it.
            s.barrier.enabled = false;
            s.clintsTreesController = Make<TreeObjectHider>("Trees");
            s.clintsTreesController.trees.Add(Make<TreeHit>("Tree2"));
            s.clintsTreesController.objectsToHide.Add(new GameObject("Duck2"));
            s.barrierMusic = new GameObject("BarrierMusic");
            s.victoryMusic = new GameObject("VictoryMusic");
            s.pathToNextScene = new GameObject("Path");
            // The path onward starts hidden and is expected to appear after the sendoff talk.
            s.pathToNextScene.SetActive(false);
            // These camera fields are private, so they are set by reflection through SetField,
            // using the field names as written.
            foreach (string cam in new[] { "_mainCam", "_clintCam", "_beeCam" })
            {
                SetField(s, cam, Make<CinemachineVirtualCamera>(cam));
            }
            extra?.Invoke();
        });
        Frame();
    }

    [Fact]
    public void FirstSetupGivesTheCupTheTwoTasksAndDialogueInput()
    {
        // With no cup saved here, setup is expected to give the cup, save HasCup as 1, add both
        // opening tasks, and leave dialogue input on but UI input off.
        Scene1();
        Assert.True(Inventory.PlayerInventory.ContainsItem("cup"));
        Assert.Equal(1, PlayerPrefs.GetInt("HasCup"));
        Assert.True(Tasks.TaskInTasklist("Fill up cup by the river"));
        Assert.True(Tasks.TaskInTasklist("Collect some crystals"));
        Assert.False(On(InputMap.UI));
        Assert.True(On(InputMap.Dialogue));
        Assert.False(s.clickBlockerPanel.activeSelf);
        NoErrors();
    }

    [Fact]
    public void BothTasksScareClintThenTheBeeCutsceneAndClintsWordsMoveTheStoryOn()
    {
        // anchor is captured from the extra callback so the test can compare the help bubble's
        // position with it.
        Transform anchor = null;
        Scene1(() =>
        {
            anchor = new GameObject("DialogueBubble_Transform").transform;
            anchor.SetParent(clint.transform, false);
            anchor.localPosition = new Vector3(0, 2, 0);
            s.helpBubbleCanvas = new GameObject("HelpCanvas");
        });
        // Finishing only the river task must leave the bees inactive. The crystal task is updated
        // with 5, and only then do the bees, the help bubble and Clint's stopped Follower show.
        Tasks.UpdateTask("Fill up cup by the river");
        Assert.False(bees.activeSelf);
        Tasks.UpdateTask("Collect some crystals", 5);
        Assert.True(bees.activeSelf);
        Assert.True(s.helpBubble.activeSelf);
        Assert.False(clint.GetComponent<Follower>().enabled);

        // The bee-attack storypoint moves the help bubble onto Clint's DialogueBubble_Transform
        // child, which sits 2 units above him.
        Relay("ClintBeeAttack");
        Assert.Equal(anchor.position, s.helpBubble.transform.position);
        // One second into the cutscene the sleeping bag's NPC has no talk node; 7.5 more seconds
        // reach the throwing tutorial with Luna's input back.
        Run(1);
        Assert.Null(s.sleepingBag.GetComponent<NPC>().talkToNode);
        Run(7.5f);
        Assert.True(Tasks.TaskInTasklist("Defeat the bees!"));
        Assert.Equal("Tutorial.Throwing", runner.CurrentNodeName);
        Assert.True(On(InputMap.Luna));
        Assert.False(On(InputMap.Dialogue));
        Assert.True(clint.GetComponent<Follower>().enabled);

        // Finishing the bee task gives Clint and the sleeping bag their follow-up nodes. Talking
        // through Clint.Saved makes him a friend, adds the ducky task and enables the first tree.
        Tasks.UpdateTask("Defeat the bees!");
        Assert.Equal("Clint.Saved", clint.GetComponent<NPC>().talkToNode);
        Assert.Equal("Clint.SleepingBag", s.sleepingBag.GetComponent<NPC>().talkToNode);
        Talk("Clint.Saved");
        Assert.Contains(FriendsManager.MyFriendsManager.Friends, f => f.name == "Clint");
        Assert.True(Tasks.TaskInTasklist("SAVE DUCKY!!!"));
        Assert.True(s.firstTree.GetComponent<TreeHit>().enabled);
        NoErrors();
    }

    [Fact]
    public void DucksCanteenRiverBarrierVictoryAndSendoffLeadOffTheMountain()
    {
        // Adds an object tagged Duck named Ducky; the talk after the found-duck storypoint is
        // expected to remove it from the scene.
        Scene1(() => new GameObject("Ducky").tag = "Duck");
        Relay("DuckyIsFound");
        Assert.False(On(InputMap.UI));
        Run(4);
        Assert.Equal("Clint.NeedsMoreDucks", runner.CurrentNodeName);
        // Talk() carries on with Clint.NeedsMoreDucks, which the story started after 4 seconds,
        // and leaves both Luna and UI input on.
        Talk();
        Assert.Null(GameObject.Find("Ducky"));
        Assert.True(On(InputMap.Luna) && On(InputMap.UI));
        Assert.True(s.clintsTreesController.trees[0].IsHidingSomething());
        // The rest-of-the-ducks task is updated with 4. Talking to Clint then gives peter and
        // makes the wooden canteen the water container, both in inventory and in prefs.
        Tasks.UpdateTask("Find the rest of the ducks", 4);
        Talk(clint.GetComponent<NPC>().talkToNode);
        Assert.True(Inventory.PlayerInventory.ContainsItem("peter"));
        Assert.Equal("wooden canteen", Inventory.PlayerInventory.GetWaterContainer());
        Assert.Equal("wooden canteen", PlayerPrefs.GetString("WaterContainer"));
        // After 6 seconds Clint's talk node leads to the river meeting, which completes that task
        // and enables the barrier and its music.
        Run(6);
        Talk(clint.GetComponent<NPC>().talkToNode);
        Assert.True(Tasks.TaskIsCompleted("Meet Clint at the river!"));
        Assert.True(s.barrier.enabled);
        Assert.True(s.barrierMusic.activeSelf);

        // Relaying BarrierBreak directly stands in for the barrier breaking. It completes the
        // river task and turns on Luna's child light; then Clint's talk and 3 seconds lead into
        // the water-ball tutorial.
        Relay("BarrierBreak");
        Assert.True(Tasks.TaskIsCompleted("Unblock the river"));
        Assert.True(luna.GetComponentInChildren<Light2D>(true).gameObject.activeSelf);
        Talk(clint.GetComponent<NPC>().talkToNode);
        Run(3);
        Assert.Equal("Tutorial.WaterSlapBall", runner.CurrentNodeName);
        Assert.Contains("waterball", PlayerPrefs.GetString("KnownThrows"));
        Assert.True(s.victoryMusic.activeSelf);

        // The first leave relay comes before the sendoff. HasCompletedWorld1 is still 0 after it
        // and after the sendoff talk; only the second relay plus 3.1 seconds saves it as 1 and
        // sets GameScene1-1 as the scene to load.
        Relay("leaveBottomOfMountain");
        Relay("SendOff");
        Talk(clint.GetComponent<NPC>().talkToNode);
        Assert.True(s.pathToNextScene.activeSelf);
        Assert.False(luna.GetComponentInChildren<Light2D>(true).gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("HasCompletedWorld1"));
        Relay("leaveBottomOfMountain");
        Run(3.1f);
        Assert.Equal("GameScene1-1", PlayerPrefs.GetString("SceneToLoad"));
        Assert.Equal(1, PlayerPrefs.GetInt("HasCompletedWorld1"));
        NoErrors();
    }

    /// <summary>
    /// Luna has 5 health, so -5 kills her. After 3.1 seconds she is expected at the respawn x of 5
    /// with 5 health and input back. Before the bee attack the bees survive her death; after it, a
    /// second death removes them.
    /// </summary>
    [Fact]
    public void LunasDeathRespawnsHerAndRestagesOrClearsTheBees()
    {
        Scene1();
        PlayerFighter f = luna.GetComponent<PlayerFighter>();
        luna.respawnPoint.position = new Vector3(5, 0, 0);
        Tasks.UpdateTask("Fill up cup by the river");
        Tasks.UpdateTask("Collect some crystals", 5);
        // The help bubble is hidden by hand so its return 3.5 seconds after the respawn can be
        // seen.
        s.helpBubble.SetActive(false);
        f.adjustHealthImmediately(-5, true, true);
        Frame();
        Assert.False(On(InputMap.Luna));
        Run(3.1f);
        Assert.Equal(5f, luna.transform.position.x);
        Assert.Equal(5f, f.Health);
        Assert.True(On(InputMap.Luna));
        Run(3.5f);
        Assert.True(s.helpBubble.activeSelf);
        Assert.True(bees != null);

        Relay("ClintBeeAttack");
        f.adjustHealthImmediately(-5, true, true);
        Run(6.5f);
        Assert.True(bees == null);
        NoErrors();
    }

    [Fact]
    public void SetupFollowsTheSavedCupAndAReturnSkipsTheOpening()
    {
        // With HasCup already 1, setup gives no cup but still adds the crystal task; with HasCup 0
        // after the reset, the cup is given.
        PlayerPrefs.SetInt("HasCup", 1);
        Scene1();
        Assert.False(Inventory.PlayerInventory.ContainsItem("cup"));
        Assert.True(Tasks.TaskInTasklist("Collect some crystals"));
        EngineLoop.Reset();
        PlayerPrefs.SetInt("HasCup", 0);
        Scene1();
        Assert.True(Inventory.PlayerInventory.ContainsItem("cup"));
        EngineLoop.Reset();

        // With world 1 completed, PostScene1_Storypoints is expected to disable the scene 1
        // manager, leave inventory and tasks empty, give Clint his return node and move Clint to x
        // 7 and Luna to x 9.
        PlayerPrefs.SetInt("HasCompletedWorld1", 1);
        PostScene1_Storypoints p = null;
        Scene1(() =>
        {
            p = Make<PostScene1_Storypoints>("PostScene1", messenger.transform);
            p.scene1Manager = s.gameObject;
            p.dialogueRunner = runner;
            p.clint = clint;
            p.luna = luna.gameObject;
            p.clint_sceneCompleteDestination = Spot("Home", 7);
            p.luna_respawnPoint = Spot("Start", 9);
            // The broken barrier carries a StorypointOnEnable for BarrierBreak and starts
            // inactive; the return setup is expected to activate it and hide the unbroken barrier
            // and the other scene 2 trigger.
            p.barrier_broken = Make<StorypointOnEnable>("Broken").gameObject;
            p.barrier_broken.GetComponent<StorypointOnEnable>().storypoint = "BarrierBreak";
            p.barrier_broken.SetActive(false);
            p.river = Make<StorypointOnTrigger>("River").gameObject;
            foreach (string o in new[] { "clintDuckCollection", "barrier_unbroken", "tutorialCrystal", "scene2Trigger", "otherScene2trigger" })
            {
                SetField(p, o, new GameObject(o));
            }
        });
        Assert.False(s.enabled);
        Assert.Empty(Inventory.PlayerInventory.Items);
        Assert.Empty(Tasks.TaskList);
        Assert.Equal("Clint.ReturnIntro", clint.GetComponent<NPC>().talkToNode);
        Assert.Equal(7f, clint.transform.position.x);
        Assert.Equal(9f, luna.transform.position.x);
        Assert.True(p.barrier_broken.activeSelf && !p.barrier_unbroken.activeSelf && !p.otherScene2trigger.activeSelf);
        // This manager is relayed LeaveBottomOfTheMountain, written differently from the
        // leaveBottomOfMountain that Scene1 receives, and it also loads GameScene1-1 after 3.1
        // seconds.
        Relay("LeaveBottomOfTheMountain");
        Run(3.1f);
        Assert.Equal("GameScene1-1", PlayerPrefs.GetString("SceneToLoad"));
        NoErrors();
    }
}
