/*
 * Tests for input and menu parts, run against the simulated input layer. They cover the input
 * controller's map switching, event binding, vibration and button names, then the pause and
 * settings menus with their selection, time scale, alerts and cursor. They also cover small menu
 * widgets and the throw and ability selectors, which read known items from PlayerPrefs. Press
 * sends one action and runs a frame. Glyph builds a fresh glyph image and returns the sprite name
 * it picked.
 */
using System;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InputAndMenuTests : GameTest
{
    static void Press(string action)
    {
        InputSim.PressAction(action);
        Frame();
    }

    static string Glyph(string action)
    {
        // A new glyph is made on each call, so the sprite reflects whichever device is active at
        // that moment.
        SetupButtonGlyph glyph = Make<Image>("Glyph").gameObject.AddComponent<SetupButtonGlyph>();
        glyph.action = action;
        glyph.type = "dark";
        Frame();
        return glyph.GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void InputControllerSwitchesMapsBindsVibratesAndNamesButtons()
    {
        DynamicInputController input = null;
        Build(() => input = Make<DynamicInputController>("Input"));
        int thrown = 0;
        Action<InputActionEventData> onThrow = d => thrown++;
        input.AddEventToInput("Throw", onThrow);
        // Of four presses, the second comes while the Luna map is off and the fourth after the
        // handler is removed, so only two count; the coroutine turns the map back on after its
        // one-second delay.
        Press("Throw");
        input.EnableDisableInput(InputMap.Luna, false);
        Press("Throw");
        input.StartCoroutine(input.EnableDisableInputAfterTime(InputMap.Luna, true, 1));
        Run(1.1f);
        Press("Throw");
        input.RemoveEventFromInput("Throw", onThrow);
        Press("Throw");
        Assert.Equal(2, thrown);

        // With no joystick attached, vibration records nothing.
        input.VibrateController(1, 1);
        Assert.Empty(InputSim.Vibrations);
        // Bracketed actions become keyboard and mouse names, and [Jump] is expected to stay as
        // written.
        Assert.Equal("E, Q, Left Mouse Button or [Jump]", input.processDialogueTextForInputButtons("[Interact], [Throw], [MouseInteract] or [Jump]"));
        // Moving the mouse makes the keyboard the active device, so the keyboard glyph is chosen.
        InputSim.MoveMouse(Vector2.zero);
        Assert.Equal("E_button-dark", Glyph("Interact"));

        InputSim.AttachJoystick("Pad", new Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115"));
        InputSim.PressWithJoystick("Throw");
        // After a joystick press, the pad is the active device: vibration is recorded twice, and
        // the text and glyph use pad button names.
        Frame();
        input.VibrateController(0.5f, 1);
        Assert.Equal(2, InputSim.Vibrations.Count);
        Assert.Equal("A, Right Trigger", input.processDialogueTextForInputButtons("[Interact], [Throw]"));
        Assert.Equal("A_button-dark", Glyph("Interact"));
        InputSim.DetachJoysticks();
        // A pad with a random, unknown GUID still gets the same A glyph.
        InputSim.AttachJoystick("Odd pad", Guid.NewGuid());
        Assert.Equal("A_button-dark", Glyph("Interact"));
    }

    [Fact]
    public void PauseMenuOpensOnItsFirstButtonPausedAndMenusCloseBackToTheGame()
    {
        EventSystem events = null;
        UIInteraction ui = null;
        Button tab = null, open = null;
        GameObject pause = null, settings = null;
        AlertDisplay alerts = null;
        MouseCursorController mouse = null;
        DynamicInputController input = null;
        Build(() =>
        {
            input = Make<DynamicInputController>("Input");
            Make<PlayerTasks>("Tasks");
            alerts = Make<AlertDisplay>("Alerts");
            alerts.alertText = Make<TextMeshProUGUI>("Text", alerts.transform);
            mouse = Make<MouseCursorController>("Mouse");
            events = Make<EventSystem>("EventSystem");
            ui = Make<UIInteraction>("UI");
            pause = Make<PauseMenuController>("Pause").gameObject;
            tab = Make<ButtonClickOnNavigate>("Journal", pause.transform).GetComponent<Button>();
            open = Make<Button>("Settings", pause.transform);
            SetField(pause.GetComponent<PauseMenuController>(), "firstSelected", tab.gameObject);
            settings = Make<Toggle>("Mouse", new GameObject("SettingsMenu").transform).transform.parent.gameObject;
            ui.pauseMenu = pause;
            ui.menus.Add(settings);
            pause.SetActive(false);
            settings.SetActive(false);
        });
        int tabClicks = 0;
        tab.onClick.AddListener(() => tabClicks++);
        open.onClick.AddListener(() => ui.OpenMenu(settings));
        Frame();

        // Opening pause sets time scale to zero and selects the first button; for the
        // navigate-click button, selection also clicks it once.
        Press("TogglePauseScreen");
        Assert.True(pause.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Same(tab.gameObject, events.currentSelectedGameObject);
        Assert.Equal(1, tabClicks);
        PlayerTasks.Tasks.AddTask("Fill cup");
        mouse.WaitToHideCursor();
        // The task alert and the cursor hiding both go ahead during these four seconds, even
        // though time scale is zero.
        Run(4);
        Assert.True(alerts.alertText.gameObject.activeSelf);
        Assert.Equal("New task: Fill cup", alerts.alertText.text);
        Assert.False(Cursor.visible);

        // Opening settings hides pause and selects its Mouse toggle. CloseMenus then closes it,
        // restores time scale and clears the selection.
        open.onClick.Invoke();
        Assert.False(pause.activeSelf);
        Assert.Equal("Mouse", events.currentSelectedGameObject.name);
        Press("CloseMenus");
        Assert.False(settings.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(events.currentSelectedGameObject);
        Run(3.1f);
        Assert.False(alerts.alertText.gameObject.activeSelf);

        // A scene unload may destroy the input controller first; the menus must not answer after it
        int warnings = 0;
        Application.LogCallback log = (c, st, type) => { if (type == LogType.Warning) warnings++; };
        Application.logMessageReceived += log;
        UnityEngine.Object.Destroy(input.gameObject);
        UnityEngine.Object.Destroy(ui.gameObject);
        UnityEngine.Object.Destroy(pause);
        Frame();
        // After the controller, UI and pause objects are destroyed, this press must log no
        // warning.
        Press("TogglePauseScreen");
        Application.logMessageReceived -= log;
        Assert.Equal(0, warnings);
    }

    [Fact]
    public void MenuWidgetsStepOptionsNavigationAndControlMaps()
    {
        PlayerPrefs.SetInt("UsingController", 1);
        ToggleButtonController options = Make<ToggleButtonController>("Options");
        options.options = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
        SetNavigationButton checker = Make<SetNavigationButton>("Checker");
        checker.leftOn = Make<Button>("LeftOn");
        checker.leftOff = Make<Button>("LeftOff");
        checker.upOn = checker.upOff = Make<Button>("Up");
        ControlMapDisplayController maps = Make<ControlMapDisplayController>("Maps");
        maps.keyboard_mouse_maps = new GameObject("Keyboard");
        maps.controller_maps = new GameObject("Controller");
        new GameObject("Move").transform.SetParent(maps.controller_maps.transform);
        new GameObject("Blank").transform.SetParent(maps.controller_maps.transform);
        Frame();
        // The expected shown index per step: three rights from A give 1, 2, 0 with wrapping, then
        // two lefts give 2, 1.
        int[] shown = { 1, 2, 0, 2, 1 };
        for (int step = 0; step < 5; step++)
        {
            if (step < 3) options.toggleRight(); else options.toggleLeft();
            for (int i = 0; i < 3; i++) Assert.Equal(i == shown[step], options.options[i].activeSelf);
        }

        Toggle toggle = checker.GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(checker.SetLeftNavigation);
        // While the toggle is off, left navigation points to leftOff; switching it on calls
        // SetLeftNavigation, which moves it to leftOn, while up uses the same button in both
        // states.
        Assert.Same(checker.leftOff, toggle.navigation.selectOnLeft);
        toggle.isOn = true;
        Assert.Same(checker.leftOn, toggle.navigation.selectOnLeft);
        Assert.Same(checker.upOn, toggle.navigation.selectOnUp);

        // With UsingController set to 1, the keyboard maps are expected hidden after the first
        // frame.
        Assert.False(maps.keyboard_mouse_maps.activeSelf);
        GameObject move = GameObject.Find("Move"), blank = GameObject.Find("Blank");
        // Switching to a subhead shows it and hides its sibling; exiting brings the sibling back
        // and hides it again.
        maps.handleControlMapSubheadSwitch("Move");
        Assert.True(move.activeSelf);
        Assert.False(blank.activeSelf);
        maps.handleControlMapSubheadExit("Move");
        Assert.False(move.activeSelf);
        Assert.True(blank.activeSelf);
    }

    [Fact]
    public void SelectorButtonsStepThroughKnownThrowsAndAbilitiesWrapping()
    {
        PlayerPrefs.SetString("KnownThrows", "nothing,crystal,waterball");
        PlayerPrefs.SetString("Abilities", "nothing,waterslap");
        Make<DynamicInputController>("Input");
        GameObject menu = new GameObject("Selectors");
        Make<PlayerController>("Luna").selectorMenu = menu;
        ThrowSelectorController throws = Make<ThrowSelectorController>("Throws", menu.transform);
        AbilitySelectorController abilities = Make<AbilitySelectorController>("Abilities", menu.transform);
        menu.SetActive(false);
        PlayerFighter fighter = throws.playerFighter = Make<PlayerFighter>("Fighter");
        fighter.gameObject.SetActive(false);
        fighter.throwItemNames = new[] { "crystal", "waterball" };
        fighter.crossHairs = new GameObject("Crosshairs").transform;
        // Right selects crystal, and Menu leaves both selections as they are. The next Right moves
        // throws and abilities together to waterball and waterslap, another Right wraps both to
        // nothing, and Left wraps back.
        string[] pressed = { "Right", "Menu", "Right", "Right", "Left" };
        string[] expected = { "crystal/nothing", "crystal/nothing", "waterball/waterslap", "nothing/nothing", "waterball/waterslap" };
        for (int i = 0; i < 5; i++)
        {
            Press("ToggleSelector" + pressed[i]);
            Assert.Equal(expected[i], throws.currentlySelected + "/" + abilities.currentlySelected);
        }
        Assert.True(fighter.crossHairs.gameObject.activeSelf);
        // The stored throw index is 2, waterball's position in the KnownThrows list.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentlySelectedThrow"));
    }
}
