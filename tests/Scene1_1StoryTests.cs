/*
 * Drives Scene1_1_Storypoints through the berry drop, the crow fight, meeting Patchie, the surf
 * minigame, poisoning and the walk to town, as well as its ResetScene branches, and checks that
 * Scene2_Storypoints clears the poison. Scene1_1 builds Luna, the shared managers, Patchie, the
 * crow, cameras, timer, score and fader, wires them into the story manager and advances one frame.
 * The tests then relay storypoints, run time and talk, checking input maps, prefs, tasks, camera
 * priorities and which objects are active.
 */
using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity;

public class Scene1_1StoryTests : StoryTest
{
    Scene1_1_Storypoints s;
    GameObject patchie;

    // Start order among objects is not fixed in Unity; patchieFirst starts Patchie before the story.
    void Scene1_1(bool patchieFirst = false)
    {
        // Luna is made before Globals here, and Patchie is made either before Globals or after the
        // story manager, as chosen by patchieFirst.
        Build(() =>
        {
            Luna();
            Patchie p = null;
            // Kept as a delegate so the same construction can run at either point; p is assigned
            // on both paths, so it is set by the time it is read below.
            Action makePatchie = () =>
            {
                p = Walker<Patchie>("Patchie");
                p.GetComponent<Follower>().player = luna.gameObject;
                // Both minigame points share one marker at x 6.
                p.leftMinigamePoint = p.rightMinigamePoint = Spot("Wave", 6);
            };
            if (patchieFirst)
            {
                makePatchie();
            }
            Globals();
            new GameObject("Main Camera");
            s = Make<Scene1_1_Storypoints>("Scene1-1", messenger.transform);
            s.luna = luna.GetComponent<PlayerFighter>();
            s.dialogueRunner = runner;
            if (!patchieFirst)
            {
                makePatchie();
            }
            patchie = s.patchie = p.gameObject;
            CrowController crow = Walker<CrowController>("Crow");
            crow.gameObject.AddComponent<RangedAttacker>();
            crow.gameObject.AddComponent<DestinationMovement>().destinations = new[] { Spot("Perch", 3) };
            crow.flyAwayPoint = Spot("FlyAway", -30);
            s.crow = crow.gameObject;
            s.lunaCam = Make<CinemachineVirtualCamera>("LunaCam").gameObject.AddComponent<CameraZoom>();
            s._mainCam = Make<CinemachineVirtualCamera>("MainCam");
            s._minigameCam = Make<CinemachineVirtualCamera>("MinigameCam");
            s.patchieSequenceTrigger = Make<BoxCollider2D>("PatchieTrigger").gameObject;
            s.patchieEndingLocation = Make<BoxCollider2D>("Town").transform;
            s.patchieEndingLocation.position = new Vector3(8, 0, 0);
            s.MinigameTarget_luna = Spot("SurfLuna", 2);
            // The surf target and end point for Patchie share one marker at x 4, and Luna's surf
            // target is at x 2, as asserted after the minigame starts.
            s.MinigameTarget_patchie = s.MinigameEndLocation_patchie = Spot("SurfPatchie", 4);
            s.luna_PoisonSequenceLocation = s.patchie_PoisonSequenceLocation = Spot("Faint", -5);
            s.timer = Make<Timer>("Timer");
            s.timer.timeText = Make<Text>("Time");
            s.timer.timerObject = s.timer.timeText.gameObject;
            s.minigameScoreController = Make<MinigameScoreController>("Score");
            s.minigameScoreController.currentScoreString = Make<Text>("ScoreText");
            s.minigameScoreController.timer = s.timer;
            // A 20 second minigame; the surf test finishes it with five score increments instead.
            s.minigameTime = 20;
            s.fader = Make<FadeToBlackController>("Fader");
            s.fader.blackScreen = Make<Image>("Black").gameObject;
            s.berry = Make<Rigidbody2D>("Berry").gameObject;
            // The crow and the story manager share one attack trigger object. The reset test hides
            // it and expects ResetScene to show it again.
            crow.attackTrigger = s.crowAttackTrigger = new GameObject("CrowTrigger");
            // The remaining object fields are set by reflection by name, each to a bare GameObject
            // named after its field.
            foreach (string o in new[] { "crowMusic", "patchieMusic", "surfMusic", "creepyMusic", "targets", "minigameBounds", "scoreDisplay", "poisonSequenceBlackout", "crosshairs", "minigameWaterCollider" })
            {
                SetField(s, o, new GameObject(o));
            }
        });
        Frame();
    }

    /// <summary>
    /// At start Luna's input is off, while Patchie, the targets, the score display and the Patchie
    /// trigger collider are all off. After 2.6 seconds input and crow music are on and
    /// LunaBerryDemoComplete is saved as 1.
    /// </summary>
    [Fact]
    public void BerryDropHoldsLunaThenTheCrowMusicStarts()
    {
        Scene1_1();
        Assert.False(On(InputMap.Luna));
        Assert.False(patchie.activeSelf || s.targets.activeSelf || s.scoreDisplay.activeSelf);
        Assert.False(s.patchieSequenceTrigger.GetComponent<Collider2D>().enabled);
        Run(2.6f);
        Assert.True(On(InputMap.Luna));
        Assert.True(s.crowMusic.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("LunaBerryDemoComplete"));
        NoErrors();
    }

    [Fact]
    public void CrowPatchieSurfGameAndTheWalkToTownFollowOneAnother()
    {
        Scene1_1();
        Run(2.6f);
        // Defeating the crow enables the Patchie trigger collider and saves CrowDefeated as 1.
        Relay("CrowAttack");
        Run(2.1f);
        Tasks.UpdateTask("Defeat the crow!");
        Assert.True(s.patchieSequenceTrigger.GetComponent<Collider2D>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("CrowDefeated"));

        Relay("MeetPatchie");
        Assert.True(patchie.activeSelf);
        Talk(patchie.GetComponent<NPC>().talkToNode);
        // Eight seconds after Patchie's talk the minigame is running, its camera outranks the main
        // one and Luna stands at the surf target x of 2.
        Run(8);
        Assert.True(s.currentlyPlayingMinigame && s.targets.activeSelf && s.surfMusic.activeSelf);
        Assert.True(s._minigameCam.Priority > s._mainCam.Priority);
        Assert.Equal(2f, luna.transform.position.x);
        // Five increments followed by 3 seconds end the game. Patchie's next talk then includes
        // the every-target line, sets IsPoisoned and adds the follow task.
        for (int i = 0; i < 5; i++)
        {
            Relay("IncreaseMinigameScore");
        }
        Run(3);
        Assert.True(s.minigameComplete && !s.scoreDisplay.activeSelf);
        Assert.Equal(0, s._minigameCam.Priority);
        Assert.True(Tasks.TaskIsCompleted("Play this ridiculous squirrel game"));
        Assert.Equal(1, PlayerPrefs.GetInt("HasPlayedMinigame"));

        Talk(patchie.GetComponent<NPC>().talkToNode);
        Assert.Contains("Patchie: You hit every single target! Not bad!", lines);
        Assert.Equal(1, PlayerPrefs.GetInt("IsPoisoned"));
        Assert.True(Tasks.TaskInTasklist("Follow Patchie to town"));
        Run(4);
        Assert.Equal("Patchie.ReadyToGo", patchie.GetComponent<NPC>().talkToNode);

        // The poison sequence shows the blackout and hides the crosshairs; talking through it and
        // waiting 3.1 seconds sets GameScene2 as the scene to load.
        Relay("TriggerPoisonedSequence");
        Assert.True(s.poisonSequenceBlackout.activeSelf && !s.crosshairs.activeSelf);
        Talk();
        Run(3.1f);
        Assert.Equal("GameScene2", PlayerPrefs.GetString("SceneToLoad"));
        NoErrors();
    }

    [Fact]
    public void AReturnReadyForTownAndEachResetBranchPickTheirPath()
    {
        // Returning ready for town, with Patchie started first, shows Patchie with her ready node
        // and the town collider enabled.
        PlayerPrefs.SetInt("IsReadyToGoToTown", 1);
        Scene1_1(true);
        Assert.True(patchie.activeSelf && s.patchieEndingLocation.GetComponent<Collider2D>().enabled);
        Assert.Equal("Patchie.ReadyToGo", patchie.GetComponent<NPC>().talkToNode);
        s.crowAttackTrigger.SetActive(false);
        // A reset before the minigame sends the crow back to its fly-away point at x -30 and shows
        // the attack trigger again.
        Relay("ResetScene");
        Run(3.1f);
        Assert.Equal(-30f, s.crow.transform.position.x);
        Assert.True(s.crowAttackTrigger.activeSelf);

        // A reset during the minigame stops the timer at once. After 3.1 seconds Luna's respawn
        // point is the surf target, the minigame counts as played and the all-targets flag is
        // saved as 0.
        Relay("StartMinigame");
        Relay("ResetScene");
        Assert.False(s.timer.timerIsRunning);
        Run(3.1f);
        Assert.Same(s.MinigameTarget_luna, luna.respawnPoint);
        Assert.Equal(1, PlayerPrefs.GetInt("HasPlayedMinigame"));
        Assert.Equal(0, PlayerPrefs.GetInt("$luna_hit_all_targets"));

        // With the minigame already played, a further reset shows the poison blackout and runs
        // Patchie.LunaFaints.
        Relay("ResetScene");
        Assert.True(s.poisonSequenceBlackout.activeSelf);
        Assert.Equal("Patchie.LunaFaints", runner.CurrentNodeName);
        NoErrors();
    }

    [Fact]
    public void Scene2CuresThePoisonAndEndsTheDemo()
    {
        // IsPoisoned starts as 1; Scene2 setup is expected to clear both the pref and Luna's
        // isPoisoned. GoToEndOfDemo then sets EndOfDemo as the scene to load after 3.1 seconds.
        PlayerPrefs.SetInt("IsPoisoned", 1);
        Build(() =>
        {
            Luna();
            Globals();
            Make<Scene2_Storypoints>("Scene2", messenger.transform).luna = luna.gameObject;
        });
        Frame();
        Assert.Equal(0, PlayerPrefs.GetInt("IsPoisoned"));
        Assert.False(luna.isPoisoned);
        Relay("GoToEndOfDemo");
        Run(3.1f);
        Assert.Equal("EndOfDemo", PlayerPrefs.GetString("SceneToLoad"));
        NoErrors();
    }
}
