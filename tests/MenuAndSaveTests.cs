/*
 * Checks what the start menu, demo start and developer reset do to saved prefs and save files, how
 * scenes move through the loading screen, how settings drive prefs, audio and the cursor, and that
 * saves made on a scene change are restored in the next scene. Scenes registered here are cleared
 * in Dispose, and the master bus volume that Settings changes is set back to 1. WriteSaves and
 * AssertDefaults work as a pair: placeholder save files are written, and after a reset they must
 * be gone with the default prefs back in place. Tests interleave engine steps with assertions, so
 * the timings passed to Run are part of what is checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuAndSaveTests : GameTest, IDisposable
{
    static readonly string[] scenes = { "StartMenu", "Loading", "GameScene1", "GameScene2" };

    /// <summary>
    /// Because this class names IDisposable again, the interface call maps to this hiding method
    /// rather than the base one; it must still end with base.Dispose so the shared teardown runs.
    /// </summary>
    public new void Dispose()
    {
        foreach (string scene in scenes)
        {
            // Each scene name used by these tests is registered again with a null builder, so
            // builders set here do not carry into the next test.
            SceneManager.RegisterScene(scene, null);
        }
        FMODUnity.RuntimeManager.GetBus("bus:/").setVolume(1f);
        base.Dispose();
    }

    static readonly string[] saveFiles = { "inventory.dat", "tasks-complete.dat", "tasks-current.dat", "friends.dat" };

    void WriteSaves()
    {
        foreach (string f in saveFiles)
        {
            // Only whether a save file exists is checked, so its content is a single placeholder
            // character.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, f), "x");
        }
    }

    /// <summary>
    /// Expects every save file to be gone and unrelated keys such as Junk to be wiped, with
    /// AutoLockOn 0, UsingMouse 1, water container "cup" and known throws "nothing,crystal" written
    /// back.
    /// </summary>
    void AssertDefaults(int playingDemo)
    {
        foreach (string f in saveFiles)
        {
            Assert.False(File.Exists(Path.Combine(dataPath, f)));
        }
        Assert.False(PlayerPrefs.HasKey("Junk"));
        Assert.Equal(0, PlayerPrefs.GetInt("AutoLockOn"));
        Assert.Equal(1, PlayerPrefs.GetInt("UsingMouse"));
        Assert.Equal("cup", PlayerPrefs.GetString("WaterContainer"));
        Assert.Equal("nothing,crystal", PlayerPrefs.GetString("KnownThrows"));
        Assert.Equal(playingDemo, PlayerPrefs.GetInt("PlayingDemo"));
    }

    [Fact]
    public void StartMenuKeepsSavedPrefsWritesMissingOnesAndPicksControlsButtonByPad()
    {
        // Both keys are stored before the menu starts: AutoLockOn keeps its saved 1, while
        // PlayingDemo is forced to 0 anyway.
        PlayerPrefs.SetInt("AutoLockOn", 1);
        PlayerPrefs.SetInt("PlayingDemo", 1);
        GameStart menu = null;
        Button controls = null;
        Build(() =>
        {
            menu = Make<GameStart>("Menu");
            // The DemoController is disabled before it can start, so it wipes nothing during this
            // test.
            menu.gameObject.AddComponent<DemoController>().enabled = false;
            menu.eventSystem = Make<EventSystem>("EventSystem");
            menu.controllerButton = Make<Button>("Pad").gameObject;
            menu.keyboardButton = Make<Button>("Keys").gameObject;
            controls = Make<Button>("Controls");
            controls.onClick.AddListener(menu.OpenControlsMenu);
        });
        Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("AutoLockOn"));
        Assert.Equal(1, PlayerPrefs.GetInt("UsingMouse"));
        Assert.Equal("nothing", PlayerPrefs.GetString("Abilities"));
        Assert.Equal("nothing,crystal", PlayerPrefs.GetString("KnownThrows"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayingDemo"));
        Guid pad = new Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115");
        // The same pad GUID is attached once with an empty name and once as "Pro Controller"; only
        // the named one selects the controller button, so the choice is made by the device name.
        InputSim.AttachJoystick("", pad);
        controls.onClick.Invoke();
        Assert.Same(menu.keyboardButton, menu.eventSystem.currentSelectedGameObject);
        InputSim.DetachJoysticks();
        InputSim.AttachJoystick("Pro Controller", pad);
        controls.onClick.Invoke();
        Assert.Same(menu.controllerButton, menu.eventSystem.currentSelectedGameObject);
    }

    [Fact]
    public void DemoStartWipesSavesButKeepsVolumeAndDeveloperResetWipesAll()
    {
        WriteSaves();
        // AudioVolume is the one pref expected to survive the demo start; Junk checks that every
        // other key is wiped.
        PlayerPrefs.SetFloat("AudioVolume", 0.3f);
        PlayerPrefs.SetInt("Junk", 5);
        DeveloperScript dev = null, player = null;
        Build(() =>
        {
            Make<DemoController>("Demo");
            dev = Make<DeveloperScript>("Dev");
            // Only the developer's clear button becomes active. The player's button starts active
            // and gets hidden, so both directions are checked.
            dev.IAmADeveloper = true;
            dev.clearVariableSaveButton = Make<Button>("Clear").gameObject;
            dev.clearVariableSaveButton.SetActive(false);
            dev.clearVariableSaveButton.GetComponent<Button>().onClick.AddListener(dev.ResetGame);
            player = Make<DeveloperScript>("Player");
            player.clearVariableSaveButton = Make<Button>("Clear2").gameObject;
        });
        Frame();
        AssertDefaults(1);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("AudioVolume"));
        Assert.True(dev.clearVariableSaveButton.activeSelf);
        Assert.False(player.clearVariableSaveButton.activeSelf);
        WriteSaves();
        PlayerPrefs.SetInt("Junk", 5);
        // PlayingDemo is set to 0 so the assertion that follows shows the reset writes 1 again;
        // unlike the demo start, the developer reset also drops AudioVolume.
        PlayerPrefs.SetInt("PlayingDemo", 0);
        dev.clearVariableSaveButton.GetComponent<Button>().onClick.Invoke();
        AssertDefaults(1);
        Assert.False(PlayerPrefs.HasKey("AudioVolume"));
    }

    [Fact]
    public void SceneFlowGoesThroughLoadingScreenWarnsOnUnknownSceneFadesAndQuits()
    {
        SceneController sc = null;
        Slider bar = null;
        TMP_Text percent = null;
        SceneManager.RegisterScene("StartMenu", () =>
        {
            sc = Make<SceneController>("Scenes");
            Make<Saver>("Saver");
            Make<Inventory>("Inventory");
        });
        SceneManager.RegisterScene("Loading", () =>
        {
            LoadingScreenController loading = Make<LoadingScreenController>("Loading");
            loading.progressBar = bar = Make<Slider>("Bar");
            loading.progressPercent = percent = Make<TextMeshProUGUI>("Percent");
        });
        // GameScene1 makes its own SceneController and reassigns sc, so the later calls act on the
        // controller of the active scene.
        SceneManager.RegisterScene("GameScene1", () => sc = Make<SceneController>("Scenes"));
        SceneManager.LoadScene("StartMenu");
        Frame();
        sc.PauseGame();
        Assert.Equal(0f, Time.timeScale);
        // Starting the game saves (inventory.dat appears), records the target in SceneToLoad and
        // opens the Loading scene first.
        sc.StartGame();
        Frame();
        Assert.True(File.Exists(Path.Combine(dataPath, "inventory.dat")));
        Assert.Equal("GameScene1", PlayerPrefs.GetString("SceneToLoad"));
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Run(1f);
        // About one second into loading the bar is near half, and the label shows the bar rounded
        // to a whole percent, for example 0.5 gives "50%". After a further 1.2 seconds the game
        // scene is active with time running again.
        Assert.InRange(bar.value, 0.45f, 0.55f);
        Assert.Equal(Mathf.Round(bar.value * 100) + "%", percent.text);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Run(1.2f);
        Assert.Equal("GameScene1", sc.GetCurrentSceneName());
        Assert.Equal(1f, Time.timeScale);

        List<string> warnings = new List<string>();
        // Warnings are caught through logMessageReceived; the finally block unsubscribes even if
        // loading throws, so the handler cannot outlive the test.
        Application.LogCallback log = (text, trace, type) => { if (type == LogType.Warning) warnings.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            sc.LoadScene("Nowhere");
            Frame();
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        Assert.Contains("Attempting to load scene that doesn't exist: Nowhere", warnings);
        Assert.Equal("GameScene1", SceneManager.GetActiveScene().name);

        sc.ReturnToStartMenu();
        Frame();
        Assert.Equal("StartMenu", sc.GetCurrentSceneName());
        // A one-second fade keeps the current scene at 0.8 seconds and reaches Loading by 1.2
        // seconds, with the new target saved for the loading screen.
        sc.FadeToNextScene("GameScene2", 1f);
        Run(0.8f);
        Assert.Equal("StartMenu", SceneManager.GetActiveScene().name);
        Run(0.4f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.Equal("GameScene2", PlayerPrefs.GetString("SceneToLoad"));
        Assert.False(EngineLoop.QuitRequested);
        sc.ExitGame();
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void SettingsApplyStoredChoicesAndTogglesDriveBusPrefsAndCursor()
    {
        PlayerPrefs.SetFloat("AudioVolume", 0.3f);
        PlayerPrefs.SetInt("AutoLockOn", 1);
        // The stored choices are applied on start: with the controller on, the mouse toggle is
        // turned off, made non-interactable and saved as 0.
        PlayerPrefs.SetInt("UsingController", 1);
        Settings s = null;
        DynamicInputController input = null;
        Build(() =>
        {
            input = Make<DynamicInputController>("Input");
            Make<MouseCursorController>("Cursor");
            s = Make<Settings>("Settings");
            s.volumeSlider = Make<Slider>("Volume");
            s.autoLockToggle = Make<Toggle>("AutoLock");
            s.mouseToggle = Make<Toggle>("Mouse");
            s.controllerToggle = Make<Toggle>("Controller");
            // Listeners are wired here, so setting isOn or value from code below runs the same
            // handlers a player would.
            s.volumeSlider.onValueChanged.AddListener(s.SetAudioVolume);
            s.autoLockToggle.onValueChanged.AddListener(s.SetAutoLock);
            s.mouseToggle.onValueChanged.AddListener(s.SetUsingMouse);
            s.controllerToggle.onValueChanged.AddListener(s.SetUsingController);
        });
        Frame();
        Assert.Equal(0.3f, s.volumeSlider.value);
        Assert.Equal(0.3f, MasterVolume());
        Assert.True(s.autoLockToggle.isOn && s.IsAutoLockOn());
        Assert.True(s.controllerToggle.isOn && s.IsUsingController());
        Assert.False(s.mouseToggle.isOn || s.mouseToggle.interactable || s.IsUsingMouse());
        Assert.Equal(0, PlayerPrefs.GetInt("UsingMouse"));
        // With the mouse option off, the mouse neither clicks nor names buttons for player 0
        int clicks = 0;
        input.AddEventToInput("MouseInteract", d => clicks++);
        InputSim.PressAction("MouseInteract");
        InputSim.MoveMouse(Vector2.zero);
        Frame();
        Assert.Equal("Space", input.processDialogueTextForInputButtons("[ContinueDialogue]"));
        Assert.True(Cursor.visible);
        // The cursor shows after the mouse moves and hides again after about two seconds without
        // movement.
        Run(2.1f);
        Assert.False(Cursor.visible);

        // Turning the controller off only makes the mouse toggle interactable; the mouse stays off
        // until that toggle is set as well.
        s.controllerToggle.isOn = false;
        Assert.True(s.mouseToggle.interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("UsingController"));
        s.mouseToggle.isOn = true;
        Assert.True(Cursor.visible);
        Assert.Equal(1, PlayerPrefs.GetInt("UsingMouse"));
        InputSim.PressAction("MouseInteract");
        InputSim.MoveMouse(Vector2.zero);
        Frame();
        // The count is 1 after two presses, so the first press, made while the mouse option was
        // off, was ignored.
        Assert.Equal(1, clicks);
        Assert.Equal("Left Mouse Button", input.processDialogueTextForInputButtons("[ContinueDialogue]"));
        s.autoLockToggle.isOn = false;
        Assert.Equal(0, PlayerPrefs.GetInt("AutoLockOn"));
        s.volumeSlider.value = 0.8f;
        Assert.Equal(0.8f, MasterVolume());
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("AudioVolume"));
    }

    static float MasterVolume()
    {
        // bus:/ is FMOD's master bus; its volume is read through the out parameter.
        FMODUnity.RuntimeManager.GetBus("bus:/").getVolume(out float volume);
        return volume;
    }

    [Fact]
    public void SceneChangeSavesAndTheNextScenesLoaderRestoresInventoryTasksAndFriends()
    {
        SceneController sc = null;
        Loader loader = null;
        // Both scenes share one builder, so each load creates a fresh set of managers and its own
        // Loader.
        Action common = () =>
        {
            sc = Make<SceneController>("Scenes");
            Make<Saver>("Saver");
            Make<Inventory>("Inventory");
            Make<PlayerTasks>("Tasks");
            Make<FriendsManager>("Friends");
            Make<StorypointMessenger>("Messenger");
            Make<AlertDisplay>("Alerts").alertText = Make<TextMeshProUGUI>("AlertText");
            loader = Make<Loader>("Loader");
        };
        SceneManager.RegisterScene("GameScene1", common);
        SceneManager.RegisterScene("GameScene2", common);
        SceneManager.LoadScene("GameScene1");
        Frame();
        // With no save files yet, Load reports false and the inventory stays empty.
        Assert.False(loader.Load());
        Assert.Empty(Inventory.PlayerInventory.Items);

        Inventory.PlayerInventory.AddItem(new InventoryItem("cup", "A cup", false, 1));
        Inventory.PlayerInventory.AddItem(new InventoryItem("crystal", "Shiny", false, 3));
        PlayerTasks.Tasks.AddTask("Find Clint");
        // Collect berries ends at 1 of 3 and stays current; Fill cup completes on its single
        // update and moves to the completed list.
        PlayerTasks.Tasks.AddTask("Collect berries", 3);
        PlayerTasks.Tasks.UpdateTask("Collect berries");
        PlayerTasks.Tasks.AddTask("Fill cup");
        PlayerTasks.Tasks.UpdateTask("Fill cup");
        FriendsManager.MyFriendsManager.AddFriend("Clint");
        Inventory before = Inventory.PlayerInventory;

        sc.LoadSceneAuto("GameScene2");
        Frame();
        Frame();
        Assert.Equal("GameScene2", SceneManager.GetActiveScene().name);
        // A different Inventory instance proves the contents below were read back from saves, not
        // kept from the old scene; item order, amounts and task progress all survive.
        Assert.NotSame(before, Inventory.PlayerInventory);
        Assert.Equal(new[] { "cup 1", "crystal 3" }, Inventory.PlayerInventory.Items.ConvertAll(i => i.Name + " " + i.Amount));
        Assert.Equal(new[] { "Find Clint 0", "Collect berries 1" }, PlayerTasks.Tasks.TaskList.ConvertAll(t => t.TaskName + " " + t.NumCurrent));
        Assert.Equal("Fill cup", Assert.Single(PlayerTasks.Tasks.CompletedTasks).TaskName);
        Assert.Equal("Clint", Assert.Single(FriendsManager.MyFriendsManager.Friends).name);
    }
}
