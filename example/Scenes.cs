/*
 * Builds each scene from plain GameObjects and the game's components instead of from saved scene
 * files. Register maps three scene names to builder methods. StartMenu and GameScene1 both begin
 * with Common, which makes the camera, the event system and the manager object with its music.
 * Each builder then adds objects through the small helpers at the end of the class and assigns the
 * references between them by hand. Set reaches private fields through reflection. Later steps look
 * up or reference objects made earlier, for example the camera that GameScene1 finds by name, so
 * the order of the steps matters.
 */
using System;
using System.Reflection;
using Cinemachine;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Yarn.Unity;

// The scenes the host builds from the game's own classes. Each builder runs as a scene load
// (Awake waits until it returns) and wires the fields the scene's inspector would hold.
static class Scenes
{
    public static void Register()
    {
        // Only these three names have builders; loading any other scene name finds nothing
        // registered here.
        SceneManager.RegisterScene("StartMenu", StartMenu);
        SceneManager.RegisterScene("Loading", Loading);
        SceneManager.RegisterScene("GameScene1", GameScene1);
    }

    // ------------------------------------------------------------------
    // StartMenu: new game, controls, settings
    // ------------------------------------------------------------------
    static void StartMenu()
    {
        // The SceneController and Settings that Common adds are fetched here so the buttons and
        // toggles below can call into them.
        GameObject managers = Common("event:/Music/StartMenu", out EventSystem events);
        SceneController scenes = managers.GetComponent<SceneController>();
        Settings settings = managers.GetComponent<Settings>();

        Transform menu = Canvas("StartMenuCanvas");
        // Not a demo build: the DemoController beside GameStart stays disabled
        GameObject game = Go("GameStart", menu, typeof(DemoController), typeof(GameStart));
        game.GetComponent<DemoController>().enabled = false;
        GameStart start = game.GetComponent<GameStart>();
        start.eventSystem = events;

        Transform controls = Go("ControlsMenu", menu, typeof(RectTransform)).transform;
        // The two layout buttons get no click listener; GameStart only holds them as objects.
        start.controllerButton = Btn("ControllerLayout", controls, null).gameObject;
        start.keyboardButton = Btn("KeyboardLayout", controls, null).gameObject;
        Btn("CloseControls", controls, () => controls.gameObject.SetActive(false));
        // The menu is hidden only after its children are built; the Controls button shows it again
        // before calling OpenControlsMenu.
        controls.gameObject.SetActive(false);

        Btn("NewGame", menu, scenes.StartGame);
        Btn("Controls", menu, () => { controls.gameObject.SetActive(true); start.OpenControlsMenu(); });
        Btn("Quit", menu, scenes.ExitGame);

        // Each toggle and the slider forwards its new value to the matching Settings setter on
        // every change.
        settings.autoLockToggle = Add<Toggle>("AutoLock", menu);
        settings.autoLockToggle.onValueChanged.AddListener(settings.SetAutoLock);
        settings.mouseToggle = Add<Toggle>("UseMouse", menu);
        settings.mouseToggle.onValueChanged.AddListener(settings.SetUsingMouse);
        settings.controllerToggle = Add<Toggle>("UseController", menu);
        settings.controllerToggle.onValueChanged.AddListener(settings.SetUsingController);
        settings.volumeSlider = Add<Slider>("Volume", menu);
        settings.volumeSlider.onValueChanged.AddListener(settings.SetAudioVolume);
    }

    // ------------------------------------------------------------------
    // Loading: progress bar while the next scene loads
    // ------------------------------------------------------------------
    static void Loading()
    {
        // No Common here, so the loading scene has no event system, manager object or music, only
        // a tagged camera.
        Add<Camera>("Main Camera").tag = "MainCamera";
        Transform canvas = Canvas("LoadingCanvas");
        LoadingScreenController loading = Add<LoadingScreenController>("LoadingScreen", canvas);
        loading.progressBar = Add<Slider>("ProgressBar", canvas);
        // Program's state command prints this text as the loading progress.
        loading.progressPercent = Add<TextMeshProUGUI>("ProgressPercent", canvas);
    }

    // ------------------------------------------------------------------
    // GameScene1: a playable slice of the first world
    // Luna starts at (0, 0); a crystal lies at (3, 0), two more further off; the river runs
    // along y = -6 with its bank at y = -3.7; Clint waits off screen at (14, 0); a bee hovers at
    // (8, 2.5), above the way to him.
    // ------------------------------------------------------------------
    static void GameScene1()
    {
        GameObject managers = Common("event:/Music/World1", out EventSystem events);
        managers.AddComponent<DynamicInputController>();
        // These managers are added as they are, with no fields to wire.
        foreach (Type t in new[] { typeof(Inventory), typeof(PlayerTasks), typeof(Saver), typeof(Loader), typeof(FriendsManager) })
        {
            managers.AddComponent(t);
        }
        SceneController scenes = managers.GetComponent<SceneController>();
        // Looks up the camera that Common created under this name, so it must come after Common.
        Camera cam = GameObject.Find("Main Camera").GetComponent<Camera>();

        // Post-processing the water and health tints run on
        Volume volume = Add<Volume>("PostProcessing");
        // Passing true marks each parameter of the added effect as overridden, so the controllers
        // beside the volume can change them.
        volume.profile.Add<Vignette>(true);
        volume.profile.Add<ColorAdjustments>(true);
        VignetteController vignette = volume.gameObject.AddComponent<VignetteController>();
        ColorAdjustmentController colors = volume.gameObject.AddComponent<ColorAdjustmentController>();
        scenes.colorAdjustmentController = colors;

        // HUD: hearts, water drops, container icon and the alert box
        Transform hud = Canvas("HUD");
        AlertDisplay alerts = hud.gameObject.AddComponent<AlertDisplay>();
        // The state command prints the alert text only while this box is active in the hierarchy.
        alerts.alertBox = Go("AlertBox", hud, typeof(RectTransform));
        alerts.alertText = Add<TextMeshProUGUI>("AlertText", alerts.alertBox.transform);

        // Dialogue: runner, UI and the custom utilities that place text and options
        DialogueRunner runner = Runner("DialogueRunner");
        // Runner puts the DialogueUI on the runner's own object and assigns it, so this cast
        // holds.
        DialogueUI ui = (DialogueUI)runner.dialogueUI;
        runner.variableStorage = runner.gameObject.AddComponent<PlayerPrefVariableStorage>();
        NodeVisitedTracker tracker = runner.gameObject.AddComponent<NodeVisitedTracker>();
        // The tracker's private runner field is set directly, and node start and completion events
        // are routed to it.
        Set(tracker, "dialogueRunner", runner);
        runner.onNodeStart.AddListener(tracker.NodeStart);
        runner.onNodeComplete.AddListener(tracker.NodeComplete);

        Transform dialogueCanvas = Canvas("DialogueCanvas");
        Dialogue_CustomUtils utils = dialogueCanvas.gameObject.AddComponent<Dialogue_CustomUtils>();
        Transform box = Go("DialogueBox", dialogueCanvas, typeof(RectTransform)).transform;
        ui.dialogueContainer = box.gameObject;
        Text master = Add<Text>("DialogueText", box);
        utils.masterTextObject = master.gameObject;
        utils.dialogueRunner = ui;
        utils.continueButton = Btn("ContinueButton", box, utils.ContinueDialogue);
        utils.optionTracker = Go("Options", box, typeof(RectTransform));
        // Two option buttons, each with a child Text, go into ui.optionButtons and utils.options
        // in the same order, so index i names the same button in both.
        utils.options = new GameObject[2];
        for (int i = 0; i < utils.options.Length; i++)
        {
            Button option = Btn("Option" + (i + 1), utils.optionTracker.transform, null);
            Add<Text>("Text", option.transform);
            ui.optionButtons.Add(option);
            utils.options[i] = option.gameObject;
        }
        // The options stay hidden until onOptionsStart shows them and sets them up.
        utils.optionTracker.SetActive(false);
        utils.toggleButtonContainer = Go("OptionToggles", box, typeof(RectTransform));
        utils.toggleLeftButton = Btn("ToggleLeft", utils.toggleButtonContainer.transform, utils.toggleLeft);
        utils.toggleRightButton = Btn("ToggleRight", utils.toggleButtonContainer.transform, utils.toggleRight);
        utils.dialogueBubble = Go("DialogueBubble", dialogueCanvas, typeof(RectTransform));
        // The speech bubble doubles as the dialogue container object.
        utils.dialogueContainerObject = utils.dialogueBubble;
        utils.speechBubbleText = Add<Text>("BubbleText", utils.dialogueBubble.transform);
        utils.dialogueBubble.SetActive(false);
        utils.dialogueAlert = Go("DialogueAlert", dialogueCanvas, typeof(RectTransform));
        // Empty arrays rather than null give the utilities nothing extra to fill.
        utils.textObjects = new Text[0];
        utils.textContainers = new GameObject[0];
        ui.onLineUpdate.AddListener(text => master.text = text);
        ui.onLineFinishDisplaying.AddListener(utils.setupOnLineStart);
        ui.onOptionsStart.AddListener(() => { utils.optionTracker.SetActive(true); utils.setUpDialogueOptionUI(); });
        ui.onOptionsEnd.AddListener(() => utils.optionTracker.SetActive(false));
        // When dialogue ends, the bubble hides, the characters reset and the camera pans back to
        // Luna, in that order.
        ui.onDialogueEnd.AddListener(() => { utils.dialogueBubble.SetActive(false); utils.resetCharactersAfterDialogue(); utils.panCameraBackToPlayer(); });

        // Prefabs: hearts and drops for the HUD, the crystal to pick up and the crystal Luna throws
        GameObject heart = Icon("Heart"), drop = Icon("WaterDrop");
        GameObject crystal = EngineLoop.NewPrefab("Crystal", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(CollectableItem));
        // A trigger collider, so Luna's collector can overlap the crystal instead of being blocked
        // by it.
        crystal.GetComponent<CircleCollider2D>().isTrigger = true;
        CollectableItem item = crystal.GetComponent<CollectableItem>();
        // "crystal" matches the name in throwItemNames below and in the thrown crystal's itemName.
        item.itemType = "crystal";
        item.taskUpdateOnPickup = "Collect some crystals";
        item.soundOnCollect = "CollectItem";
        GameObject thrown = EngineLoop.NewPrefab("ThrownCrystal", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Throwable));
        thrown.GetComponent<CircleCollider2D>().isTrigger = true;
        // Light, so PlayerFighter's one-step throw force of 10 sends it at 10 units a second
        thrown.GetComponent<Rigidbody2D>().mass = 0.02f;
        // Both fields are private; the thrown crystal refers back to the pickup prefab.
        Set(thrown.GetComponent<Throwable>(), "itemName", "crystal");
        Set(thrown.GetComponent<Throwable>(), "collectiblePf", crystal);

        // Luna (the game finds her object as "Player")
        GameObject lunaObject = Go("Player", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(PlayerController),
            typeof(CharacterAnimator), typeof(Follower), typeof(PlayerFighter), typeof(PlayerWaterController), typeof(PlayerCharacter));
        lunaObject.tag = "Player";
        // The collector and the reach trigger copy this layer below.
        lunaObject.layer = LayerMask.NameToLayer("Player");
        lunaObject.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.2f);
        // Luna's Follower stays off; Clint's is switched off the same way further down.
        lunaObject.GetComponent<Follower>().enabled = false;
        Animate(lunaObject.GetComponent<CharacterAnimator>());
        Transform luna = lunaObject.transform;
        // An empty anchor 1.5 units above Luna, named like Clint's.
        Go("DialogueBubble_Transform", luna).transform.localPosition = new Vector3(0, 1.5f, 0);
        GameObject collector = Go("Collector", luna, typeof(CircleCollider2D));
        collector.tag = "PlayerCollector";
        GameObject reach = Go("AlertTrigger", luna, typeof(CircleCollider2D), typeof(PlayerAlertTrigger));
        collector.layer = reach.layer = lunaObject.layer;
        // Both child colliders are triggers; the reach radius of 1.5 bounds the area that
        // PlayerAlertTrigger watches.
        collector.GetComponent<CircleCollider2D>().isTrigger = reach.GetComponent<CircleCollider2D>().isTrigger = true;
        reach.GetComponent<CircleCollider2D>().radius = 1.5f;

        PlayerController player = lunaObject.GetComponent<PlayerController>();
        player.respawnPoint = Go("RespawnPoint", null).transform;
        PlayerFighter fighter = lunaObject.GetComponent<PlayerFighter>();
        // Health is private, so it is set through reflection to 5.
        Set(fighter, "health", 5f);
        fighter.heartPF = heart;
        fighter.healthDisplayStartPoint = (RectTransform)Go("Hearts", hud, typeof(RectTransform)).transform;
        fighter.crossHairs = Add<SpriteRenderer>("Crosshairs").transform;
        fighter.luna = luna;
        fighter.spriteRenderer = lunaObject.GetComponent<SpriteRenderer>();
        fighter.cameraColorPostProcessor = colors;
        // Parallel arrays: index 0 pairs the item name "crystal" with the ThrownCrystal prefab.
        fighter.throwItemNames = new[] { "crystal" };
        fighter.throwItemPrefabs = new[] { thrown };
        fighter.waterSlapRange = 1.5f;
        fighter.waterSlapDamage = 1;
        PlayerWaterController water = lunaObject.GetComponent<PlayerWaterController>();
        water.waterDropPF = drop;
        water.waterDisplayStartPoint = (RectTransform)Go("WaterDrops", hud, typeof(RectTransform)).transform;
        water.waterContainerIcon = Go("WaterContainerIcon", hud, typeof(RectTransform), typeof(Image));
        water.vignette = vignette;
        water.colorAdjustmentController = colors;
        PlayerCharacter character = lunaObject.GetComponent<PlayerCharacter>();
        PlayerAlertTrigger alertTrigger = reach.GetComponent<PlayerAlertTrigger>();
        character.dialogueRunner = runner;
        character.alertTrigger = alertTrigger;
        alertTrigger.pcScript = character;
        alertTrigger.utilScript = utils;
        alertTrigger.dialogueAlert = utils.dialogueAlert;
        alertTrigger.anim = lunaObject.GetComponent<Animator>();

        // The selector menu with the throw and ability selectors
        player.selectorMenu = Go("SelectorMenu", hud, typeof(RectTransform));
        ThrowSelectorController throws = Add<ThrowSelectorController>("ThrowSelector", player.selectorMenu.transform);
        throws.playerFighter = fighter;
        AbilitySelectorController abilities = Add<AbilitySelectorController>("AbilitySelector", player.selectorMenu.transform);
        // The selector menu is built with both selectors and then hidden.
        player.selectorMenu.SetActive(false);

        // The world: crystals, the river and its bank, one bee
        Vector2[] crystalSpots = { new Vector2(3, 0), new Vector2(-3, 2), new Vector2(-5, -2) };
        for (int i = 0; i < crystalSpots.Length; i++)
        {
            // The clones are named Crystal1 to Crystal3 in the order of crystalSpots, so (3, 0) is
            // Crystal1.
            UnityEngine.Object.Instantiate(crystal, crystalSpots[i], Quaternion.identity).name = "Crystal" + (i + 1);
        }
        GameObject river = Go("River", null, typeof(BoxCollider2D));
        river.layer = LayerMask.NameToLayer("Water");
        // A 60 by 2 trigger centred at (0, -6) covers x from -30 to 30 and y from -7 to -5.
        Trigger(river, 0, -6, 60, 2);
        GameObject bank = Go("RiverBank", null, typeof(BoxCollider2D), typeof(StorypointOnTrigger));
        // The bank covers y from -4.0 to -3.4, so Luna walking down from y = 0 crosses it before
        // she reaches the river.
        Trigger(bank, 0, -3.7f, 60, 0.6f);
        bank.GetComponent<StorypointOnTrigger>().storypoint = "WaterMonologue";

        GameObject bee = Go("Bee", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(EnemyController));
        bee.transform.position = new Vector3(8, 2.5f, 0);
        // Slaps and throws reach the bee's health through its hitbox
        GameObject hitbox = Go("Hitbox", bee.transform, typeof(CircleCollider2D), typeof(HitParent));
        hitbox.tag = "Enemy";
        hitbox.layer = LayerMask.NameToLayer("Hittable");
        // The hitbox carries the Enemy tag and the Hittable layer, and its HitParent flag points
        // hits at the bee.
        hitbox.GetComponent<HitParent>().hitParent = true;
        // Kinematic, so physics forces do not move the bee.
        bee.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        EnemyController enemy = bee.GetComponent<EnemyController>();
        enemy.spriteRenderer = bee.GetComponent<SpriteRenderer>();
        enemy.rb2D = bee.GetComponent<Rigidbody2D>();
        enemy.soundEffectOnHit = "BeeHit";

        // Clint, calling for help until Luna finds him
        GameObject clintObject = Go("Clint", null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Clint),
            typeof(CharacterAnimator), typeof(Follower), typeof(AllyAttacker), typeof(NPC));
        clintObject.tag = "NPC";
        clintObject.transform.position = new Vector3(14, 0, 0);
        clintObject.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.2f);
        clintObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Follower clintFollower = clintObject.GetComponent<Follower>();
        // Clint's follow speed is set ahead of time, but the Follower starts disabled.
        clintFollower.speed = 5;
        clintFollower.enabled = false;
        Animate(clintObject.GetComponent<CharacterAnimator>());
        NPC npc = clintObject.GetComponent<NPC>();
        npc.characterName = "Clint";
        npc.talkToNode = "Clint.Intro";
        Transform clintBubble = Go("DialogueBubble_Transform", clintObject.transform).transform;
        clintBubble.localPosition = new Vector3(0, 1.5f, 0);
        // Separate anchors for Clint's speech bubble at 1.5 units and his alert marker at 1.2
        // units above him.
        Go("DialogueAlert_Transform", clintObject.transform).transform.localPosition = new Vector3(0, 1.2f, 0);
        GameObject helpBubble = Go("HelpBubble", clintObject.transform);
        helpBubble.SetActive(false);
        Clint clint = clintObject.GetComponent<Clint>();
        clint.safePoint = Go("ClintSafePoint", null).transform;
        // The safe point sits at (20, 4), apart from Clint's start at (14, 0).
        clint.safePoint.position = new Vector3(20, 4, 0);
        clint.luna = fighter;
        clint.clintMusic = Go("ClintMusic", null, typeof(StudioEventEmitter));
        clint.clintMusic.GetComponent<StudioEventEmitter>().EventReference = EventReference.Find("event:/Music/Clint");
        // The emitter for Clint's music is set up and then deactivated.
        clint.clintMusic.SetActive(false);

        // The help bubble pointing at Clint, run by its own popup dialogue runner
        DialogueRunner popups = Runner("PopupDialogueRunner");
        Transform helpCanvas = Canvas("HelpCanvas");
        ((RectTransform)helpCanvas).sizeDelta = new Vector2(1920, 1080);
        Transform holder = Go("HelpBubbleHolder", helpCanvas, typeof(RectTransform)).transform;
        LocateCreatureBubbleController locate = Go("HelpBubbleBox", holder, typeof(RectTransform), typeof(LocateCreatureBubbleController)).GetComponent<LocateCreatureBubbleController>();
        ((RectTransform)locate.transform).sizeDelta = new Vector2(300, 100);
        // carat and caret point at the same child; the alternative caret below starts hidden.
        locate.carat = (RectTransform)Go("Caret", locate.transform, typeof(RectTransform)).transform;
        locate.carat.sizeDelta = new Vector2(20, 20);
        locate.caret = locate.carat.gameObject;
        locate.caret_alt = Go("CaretBelow", locate.transform, typeof(RectTransform));
        locate.caret_alt.SetActive(false);
        Text helpText = Add<Text>("HelpText", locate.transform);
        ((DialogueUI)popups.dialogueUI).onLineUpdate.AddListener(text => helpText.text = text);
        locate.luna = luna;
        locate.clintDialogue = clintBubble;
        // The bubble is placed from Clint's speech anchor, with the canvas, camera and Luna's
        // transform as its other inputs.
        locate.transform_parent = clintBubble.gameObject;
        locate.helpCanvas = (RectTransform)helpCanvas;
        locate.dialogueRunnerPopups = popups;
        locate.cam = cam;
        locate.canvas = helpCanvas.GetComponent<Canvas>();
        locate.helpBubbleContainer = holder.gameObject;
        clint.helpDialogue = locate;

        // Menus: the pause screen and the journal, opened and closed through UIInteraction
        Transform menus = Canvas("MenuCanvas");
        UIInteraction uiInteraction = menus.gameObject.AddComponent<UIInteraction>();
        uiInteraction.eventSystem = events;
        // The pause menu has its own field, while the journal is added to the general menus list.
        Transform pause = Go("PauseMenu", menus, typeof(RectTransform), typeof(PauseMenuController)).transform;
        Transform journalRoot = Go("Journal", menus, typeof(RectTransform)).transform;
        uiInteraction.pauseMenu = pause.gameObject;
        uiInteraction.menus.Add(journalRoot.gameObject);
        JournalController journal = Journal(journalRoot);

        // Story: the messenger relays storypoints to the managers under it
        StorypointMessenger messenger = Add<StorypointMessenger>("StorypointMessenger");
        // The custom commands and the global storypoints use the main runner; the scene's
        // storypoints also get the popup runner.
        messenger.gameObject.AddComponent<CustomYarnCommands>().dialogueRunner = runner;
        Add<Global_Storypoints>("Global_Storypoints", messenger.transform).dialogueRunner = runner;
        Scene1_Storypoints story = Add<Scene1_Storypoints>("Scene1_Storypoints", messenger.transform);
        story.dialogueRunner = runner;
        story.dialogueRunnerPopups = popups;
        story.clint = clintObject;
        story.luna = player;
        story.dialogue_CustomUtils = utils;
        story.dialogueContinueButton = utils.continueButton;
        story.uIInteraction = uiInteraction;
        story.helpBubble = helpBubble;
        story.helpBubbleCanvas = helpCanvas.gameObject;
        story.throwSelectorController = throws;
        story.abilitySelectorController = abilities;
        story.alertBox = alerts;
        story.waterTrigger = bank.GetComponent<StorypointOnTrigger>();
        story.eventSystem = events;
        story.mapButton = journal.mapButton;
        story.tasksButton = journal.tasksButton;
        // Each of these buttons is made and given to the story manager in the same call.
        story.journalExitButton = Btn("CloseJournal", journalRoot, uiInteraction.CloseMenus);
        story.clickBlockerPanel = Go("ClickBlocker", menus, typeof(RectTransform), typeof(Image));
        story.returnToGameButton = Btn("ReturnToGame", pause, uiInteraction.CloseMenus);
        story.journalButton = Btn("OpenJournal", pause, () => uiInteraction.OpenMenu(journalRoot.gameObject));
        // Three pause menu buttons have no click listener; only the story manager holds them.
        story.inventoryButton = Btn("OpenInventory", pause, null);
        story.settingsButton = Btn("OpenSettings", pause, null);
        story.controlsButton = Btn("OpenControls", pause, null);
        story.exitPauseMenuButton = Btn("ExitToStartMenu", pause, scenes.ReturnToStartMenu);
        // The private firstSelected field points at Return to Game.
        Set(pause.GetComponent<PauseMenuController>(), "firstSelected", story.returnToGameButton.gameObject);
        // Both menus are hidden only after their buttons exist.
        pause.gameObject.SetActive(false);
        journalRoot.gameObject.SetActive(false);
        // Set when the bees exist; this slice has no bee swarm for Clint, so the bee attack waits
        story.firstBees = null;

        // Cameras: the main shot follows Luna; the others are the story's cutaways
        CinemachineVirtualCamera mainShot = Shot("LunaCam", luna, 10);
        Set(story, "_mainCam", mainShot);
        Set(story, "_clintCam", Shot("ClintCam", clintObject.transform, 0));
        Set(story, "_beeCam", Shot("BeeCam", bee.transform, 0));
        utils._mainCam = mainShot;
        // The pan camera starts with no follow target.
        utils._characterPanCam = Shot("CharacterPanCam", null, 0);
    }

    // The journal: tasks, friends and map tabs
    static JournalController Journal(Transform root)
    {
        JournalController journal = root.gameObject.AddComponent<JournalController>();
        journal.tasksSection = Go("TasksSection", root, typeof(RectTransform));
        journal.friendsSection = Go("FriendsSection", root, typeof(RectTransform));
        journal.mapSection = Go("MapSection", root, typeof(RectTransform));
        journal.tasksButton = Btn("TasksTab", root, journal.DisplayTasklist);
        journal.friendButton = Btn("FriendsTab", root, journal.DisplayFriendsList);
        journal.mapButton = Btn("MapTab", root, journal.DisplayMap);
        // The journal's private firstSelected field points at the tasks tab.
        Set(journal, "firstSelected", journal.tasksButton.gameObject);

        TaskUIController taskList = journal.tasksSection.AddComponent<TaskUIController>();
        // The chained assignment gives the journal and the task list the same holder transform.
        journal.taskHolder = taskList.taskDisplayer = Go("TaskHolder", journal.tasksSection.transform, typeof(RectTransform)).transform;
        // Each task entry is a button with a TextMeshPro label and a check image as children.
        taskList.taskEntry = EngineLoop.NewPrefab("TaskEntry", typeof(RectTransform), typeof(Button));
        Go("Text", taskList.taskEntry.transform, typeof(TextMeshProUGUI));
        Go("Check", taskList.taskEntry.transform, typeof(Image));
        journal.tasksScrollbar = Add<Scrollbar>("TasksScrollbar", journal.tasksSection.transform);

        journal.friendsEntryParent = Go("FriendEntries", journal.friendsSection.transform, typeof(RectTransform)).transform;
        // The placeholder text's object stands in for the friends list.
        journal.no_friends_journal_entry = Add<Text>("NoFriendsYet", journal.friendsSection.transform).gameObject;
        journal.friendEntryPrefab = EngineLoop.NewPrefab("FriendEntry", typeof(RectTransform), typeof(Image));
        Go("Text", journal.friendEntryPrefab.transform, typeof(Text));
        // The map is an image inside the map section.
        journal.map = Add<Image>("Map", journal.mapSection.transform);
        return journal;
    }

    // What every scene with play holds: camera, event system and the singleton managers
    static GameObject Common(string music, out EventSystem events)
    {
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        // At z = -10 the camera sits in front of the 2D content at z = 0.
        cam.transform.position = new Vector3(0, 0, -10);
        events = Add<EventSystem>("EventSystem");
        GameObject managers = Go("GameManagers", null, typeof(SceneController), typeof(MouseCursorController),
            typeof(Settings), typeof(SoundEffectsPlayer), typeof(MusicManager));
        StudioEventEmitter emitter = Add<StudioEventEmitter>("Music", managers.transform);
        // The music event is looked up by path, and the MusicManager gets that emitter.
        emitter.EventReference = EventReference.Find(music);
        managers.GetComponent<MusicManager>().musicPlayer = emitter;
        return managers;
    }

    static DialogueRunner Runner(string name)
    {
        GameObject go = Go(name, null, typeof(DialogueUI), typeof(DialogueRunner));
        DialogueRunner runner = go.GetComponent<DialogueRunner>();
        runner.dialogueUI = go.GetComponent<DialogueUI>();
        // The runner waits to be started instead of starting on its own, and loads its scripts
        // from the Dialogue folder.
        runner.startAutomatically = false;
        runner.yarnScripts = new[] { YarnProgram.FromFolder("Dialogue") };
        return runner;
    }

    static CinemachineVirtualCamera Shot(string name, Transform follow, int priority)
    {
        CinemachineVirtualCamera shot = Add<CinemachineVirtualCamera>(name);
        shot.Follow = follow;
        shot.Priority = priority;
        // An orthographic size of 5 shows 10 world units from the top of the view to the bottom.
        shot.m_Lens.OrthographicSize = 5;
        return shot;
    }

    // The animator parameter and trigger names the characters' CharacterAnimator uses
    static void Animate(CharacterAnimator animator)
    {
        // Each private animator name field gets the parameter or trigger name it should use.
        Set(animator, "startMovingAnim", "Walk");
        Set(animator, "stopMovingAnim", "Idle");
        Set(animator, "horizontalMoveValue", "Horizontal");
        Set(animator, "verticalMoveValue", "Vertical");
        Set(animator, "deathAnim", "Die");
        Set(animator, "wakeUpTrigger", "WakeUp");
    }

    static void Trigger(GameObject go, float x, float y, float width, float height)
    {
        // The position is the box centre, so the box spans width/2 and height/2 either side of (x,
        // y).
        go.transform.position = new Vector3(x, y, 0);
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = true;
    }

    // A HUD icon prefab: an image with a fill image under it
    static GameObject Icon(string name)
    {
        GameObject icon = EngineLoop.NewPrefab(name, typeof(RectTransform), typeof(Image));
        ((RectTransform)icon.transform).sizeDelta = new Vector2(32, 32);
        // Each icon is 32 by 32 pixels, with its fill image as a child.
        Go("Fill", icon.transform, typeof(RectTransform), typeof(Image));
        return icon;
    }

    static Transform Canvas(string name)
    {
        // The object carries a RectTransform, which is why callers can cast the returned Transform
        // to RectTransform.
        return Go(name, null, typeof(RectTransform), typeof(Canvas)).transform;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        Button button = Add<Button>(name, parent);
        // A null action leaves the button without a listener.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    static GameObject Go(string name, Transform parent, params Type[] components)
    {
        // The components are added in the order given; SetParent with false keeps local values, so
        // a localPosition set afterwards is relative to the parent.
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // UI graphics and selectables get a RectTransform ahead of the component; everything else
        // keeps a plain Transform.
        Type[] types = typeof(Graphic).IsAssignableFrom(typeof(T)) || typeof(Selectable).IsAssignableFrom(typeof(T))
            ? new[] { typeof(RectTransform), typeof(T) } : new[] { typeof(T) };
        return Go(name, parent, types).GetComponent<T>();
    }

    // A private [SerializeField], set as the inspector would
    static void Set(object target, string field, object value)
    {
        // A misspelled field name makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
