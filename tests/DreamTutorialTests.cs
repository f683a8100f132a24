/*
 * One test walks the dream tutorial from its first input to the scene change. It builds the
 * singletons the tutorial uses, a six-line Yarn node and a Luna object with fighter, water,
 * animator and controller components. It also adds the tutorial's instruction texts, silhouette
 * sprite and color volume. Each simulated action, with its run time, must advance exactly one
 * step. Steps are checked through the current line, the instruction objects, the animator state,
 * silhouette alpha and the scene name stored in PlayerPrefs, and no exception may be logged.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Yarn.Unity;
using Xunit;

public class DreamTutorialTests : GameTest
{
    /// <summary>
    /// A UI image with one Fill image child; it serves as the heart, water drop and water container
    /// prefabs.
    /// </summary>
    static GameObject Icon()
    {
        GameObject icon = new GameObject("Icon", typeof(RectTransform), typeof(Image));
        new GameObject("Fill", typeof(Image)).transform.SetParent(icon.transform);
        return icon;
    }

    /// <summary>
    /// The default of 0.02 seconds is one frame; longer times let timed steps such as the
    /// one-second waitTime finish.
    /// </summary>
    static void Press(string action, float seconds = 0.02f)
    {
        InputSim.PressAction(action);
        Run(seconds);
    }

    [Fact]
    public void EachInputAdvancesOneStepFromSlapToStartGame()
    {
        DreamTutorial t = null;
        DialogueUI ui = null;
        Build(() =>
        {
            Make<DynamicInputController>("Input");
            Make<SoundEffectsPlayer>("Sfx");
            Make<MouseCursorController>("Mouse");
            Make<Settings>("Settings");
            Make<SceneController>("Scenes");
            Make<Camera>("Cam").tag = "MainCamera";
            DialogueRunner runner = Make<DialogueRunner>("Runner");
            runner.dialogueUI = ui = runner.gameObject.AddComponent<DialogueUI>();
            ui.textSpeed = 0;
            runner.startAutomatically = false;
            runner.yarnScripts = new[] { YarnProgram.FromText("title: Dream\n---\nL1\nL2\nL3\nL4\nL5\nL6\n===\n") };
            // Luna starts before the tutorial, so the water it sets stays infinite through the dream.
            GameObject g = new GameObject("Luna", typeof(Rigidbody2D), typeof(Animator), typeof(CharacterAnimator));
            // Reflection sets the private death animation to "Die", the state expected at line L5.
            SetField(g.GetComponent<CharacterAnimator>(), "deathAnim", "Die");
            PlayerFighter f = g.AddComponent<PlayerFighter>();
            SetField(f, "health", 5f);
            PlayerWaterController w = g.AddComponent<PlayerWaterController>();
            f.heartPF = w.waterDropPF = Icon();
            f.healthDisplayStartPoint = w.waterDisplayStartPoint = Make<RectTransform>("Hud");
            w.waterContainerIcon = Icon();
            f.crossHairs = new GameObject("Crosshairs").transform;
            f.luna = g.transform;
            f.spriteRenderer = g.AddComponent<SpriteRenderer>();
            f.throwItemNames = new[] { "waterball" };
            // A single throwable named waterball lets the throw step spawn a Throwable, which the
            // test then finds in the scene.
            f.throwItemPrefabs = new[] { EngineLoop.NewPrefab("Ball", typeof(Rigidbody2D), typeof(Throwable)) };
            SetField(f.throwItemPrefabs[0].GetComponent<Throwable>(), "itemName", "waterball");
            t = Make<DreamTutorial>("Tutorial");
            t.waitTime = 1;
            t.dialogue_CustomUtils = runner.gameObject.AddComponent<Dialogue_CustomUtils>();
            t.dialogue_CustomUtils.dialogueRunner = ui;
            t.dialogue_CustomUtils.optionTracker = new GameObject("Options");
            t.dialogue_CustomUtils.optionTracker.SetActive(false);
            t.continueButton = new GameObject("Continue");
            t.slapInstructions = Make<Text>("Slap").gameObject;
            t.slapInstructions.GetComponent<Text>().text = "Slap with [Melee]";
            t.throwInstructions = Make<Text>("Throw").gameObject;
            t.silhouetteBlock = Make<SpriteRenderer>("Silhouettes");
            Volume v = Make<Volume>("Volume");
            v.profile.Add<ColorAdjustments>(true);
            t.colorAdjustmentController = v.gameObject.AddComponent<ColorAdjustmentController>();

            t.playerController = g.AddComponent<PlayerController>();
            t.lunaPos = g.transform;
            t.lunaAnim = g.GetComponent<CharacterAnimator>();
        });
        Frame();
        int exceptions = 0;
        // Counts exceptions logged over the whole tutorial; the handler is removed before the
        // final check.
        Application.LogCallback log = (c, s, type) => { if (type == LogType.Exception) exceptions++; };
        Application.logMessageReceived += log;
        ui.GetComponent<DialogueRunner>().StartDialogue("Dream");
        Animator anim = t.lunaAnim.GetComponent<Animator>();
        // The Dialogue map is off while the tutorial runs, so lines advance only through the
        // tutorial's own steps.
        Assert.False(InputSim.IsCategoryEnabled("Dialogue"));
        // A throw before the slap step spawns nothing. After the first Melee and one second, the
        // line is still L1, and the slap text shows with [Melee] replaced by E.
        Press("Throw");
        Press("Melee", 1f);
        Assert.Equal("L1", ui.CurrentLine);
        Assert.Null(Object.FindObjectOfType<Throwable>());
        Assert.Equal("Slap with E", t.slapInstructions.GetComponent<Text>().text);
        Assert.True(t.slapInstructions.activeSelf);

        // Two more Melee presses play WaterSlap and move to L2, hiding the slap text; a second
        // later the throw text appears.
        Press("Melee");
        Press("Melee");
        Assert.Equal("L2", ui.CurrentLine);
        Assert.False(t.slapInstructions.activeSelf);
        Assert.Equal("WaterSlap", anim.currentStateName);
        Run(1f);
        Assert.True(t.throwInstructions.activeSelf);

        Press("Throw", 0.5f);
        Assert.Equal("L3", ui.CurrentLine);
        Assert.NotNull(Object.FindObjectOfType<Throwable>());
        // Interact during L3 does not advance the line. After a second the silhouettes are fully
        // transparent and the continue button shows.
        Press("Interact", 1f);
        Assert.Equal("L3", ui.CurrentLine);
        Assert.Equal(0f, t.silhouetteBlock.color.a);
        Assert.True(t.continueButton.activeSelf);

        Press("Interact");
        // Runs of 1.1 seconds let each timed step finish: the silhouettes are opaque again at L4,
        // and Luna plays Die at L5.
        Press("Interact", 1.1f);
        Assert.Equal("L4", ui.CurrentLine);
        Assert.Equal(1f, t.silhouetteBlock.color.a);
        Press("Interact", 1.1f);
        Assert.Equal("L5", ui.CurrentLine);
        Assert.Equal("Die", anim.currentStateName);

        Press("Interact");
        Assert.Equal("L6", ui.CurrentLine);
        // SceneToLoad stays unset at L6 until one more second has passed.
        Assert.Null(PlayerPrefs.GetString("SceneToLoad", null));
        Run(1f);
        Assert.Equal("GameScene1", PlayerPrefs.GetString("SceneToLoad"));
        Application.logMessageReceived -= log;
        Assert.Equal(0, exceptions);
    }
}
