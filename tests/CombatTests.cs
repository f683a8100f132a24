/*
 * Play-mode combat checks for Luna: each test builds a small scene inside Build, steps it with
 * Frame or Run, drives input through InputSim, and asserts on health, heart fills, crosshairs,
 * thrown items, enemies, barriers and saved PlayerPrefs. Luna() puts together the player and the
 * scene objects her components are wired to: the main camera, a Systems object with input, sound,
 * settings, inventory, alert and music components, a storypoint messenger with a StoryLog under
 * it, and a post-processing volume. Icon, Panel and Item make the prefabs she is handed. StoryLog
 * and Low record the story calls and low-health calls they receive, so the tests can read them
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// Records each call in the order it arrives. RunDialogue stores the node it was given, so a
    /// test can look for a node such as Monologue.HitByBerry. The other methods store fixed words.
    /// </summary>
    internal class StoryLog : MonoBehaviour, IStorypoints
    {
        public List<string> heard = new List<string>();
        public void ResetScene() => heard.Add("ResetScene");
        void RunDialogue(string node) => heard.Add(node);
        void runningOutOfWaterDialogueTrigger() => heard.Add("RunningOut");
        void Arrived() => heard.Add("Arrived");
    }

    /// <summary>
    /// Counts OnLowHealth calls on the enemy. The enemy test expects one call when health reaches
    /// lowHealth and a second call once poison has taken it lower.
    /// </summary>
    class Low : MonoBehaviour, ITransitions
    {
        public int n;
        public void OnLowHealth() => n++;
    }

    /// <summary>
    /// Finds the single StoryLog that Luna() creates under "Story". Without Luna() there is no
    /// StoryLog, FindObjectOfType returns null, and reading heard throws.
    /// </summary>
    internal static List<string> Heard() => Object.FindObjectOfType<StoryLog>().heard;

    /// <summary>
    /// Allows 0.01 world units of float drift from camera and physics maths, and puts the actual
    /// vector in the failure message.
    /// </summary>
    internal static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < .01f, actual.ToString());

    /// <summary>
    /// The death test reads the fillAmount of child 0, so Fill must stay the first child of each
    /// heart.
    /// </summary>
    static GameObject Icon(string name)
    {
        GameObject p = EngineLoop.NewPrefab(name, typeof(RectTransform), typeof(Image));
        new GameObject("Fill", typeof(RectTransform), typeof(Image)).transform.SetParent(p.transform, false);
        return p;
    }

    static RectTransform Panel(string name) => (RectTransform)new GameObject(name, typeof(RectTransform)).transform;

    /// <summary>
    /// Builds a trigger circle with mass 0.02. SetField sets the Throwable's itemName and
    /// collectiblePf by name, and the pickup prefab is called name + " pickup", which is why the
    /// throw test finds "crystal pickup(Clone)". Passing false for isPlayerThrowable gives the
    /// enemy berry of the poison test.
    /// </summary>
    internal static GameObject Item(string name, bool isPlayerThrowable = true)
    {
        GameObject p = EngineLoop.NewPrefab(name, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Throwable));
        p.GetComponent<CircleCollider2D>().isTrigger = true;
        p.GetComponent<Rigidbody2D>().mass = .02f;
        Throwable t = p.GetComponent<Throwable>();
        SetField(t, "itemName", name);
        SetField(t, "collectiblePf", EngineLoop.NewPrefab(name + " pickup"));
        t.isPlayerThrowable = isPlayerThrowable;
        return p;
    }

    // Luna at the origin with the scene services she calls; call inside Build.
    internal static PlayerFighter Luna()
    {
        // The MainCamera tag lets Camera.main find this camera, and Aim uses Camera.main to turn
        // world points into mouse positions.
        Make<Camera>("Main Camera").gameObject.tag = "MainCamera";
        GameObject sys = new GameObject("Systems", typeof(DynamicInputController), typeof(SoundEffectsPlayer), typeof(MouseCursorController),
            typeof(Settings), typeof(Inventory), typeof(PlayerTasks), typeof(AlertDisplay), typeof(MusicManager), typeof(StudioEventEmitter));
        StudioEventEmitter music = sys.GetComponent<StudioEventEmitter>();
        // The music emitter is the object that Threat reads the ThreatLevel parameter from in the
        // enemy test.
        music.EventReference = EventReference.Find("event:/Music");
        sys.GetComponent<MusicManager>().musicPlayer = music;
        sys.GetComponent<AlertDisplay>().alertText = Make<TextMeshProUGUI>("Alert");
        Make<StoryLog>("Log", Make<StorypointMessenger>("Story").transform);
        Volume fx = Make<Volume>("PostFX");
        fx.profile.Add<Vignette>(true);
        fx.profile.Add<ColorAdjustments>(true);
        GameObject luna = new GameObject("Luna") { tag = "Player", layer = 8 };
        GameObject body = new GameObject("Body", typeof(BoxCollider2D), typeof(HitParent)) { tag = "PlayerCollider", layer = 8 };
        body.transform.SetParent(luna.transform, false);
        body.GetComponent<HitParent>().hitParent = true;
        PlayerController pc = luna.AddComponent<PlayerController>();
        pc.respawnPoint = new GameObject("Respawn").transform;
        // The death test expects Luna back at (0, -3, 0) after she dies.
        pc.respawnPoint.position = new Vector3(0, -3, 0);
        luna.AddComponent<CharacterAnimator>();
        luna.AddComponent<Follower>();
        PlayerFighter f = luna.AddComponent<PlayerFighter>();
        f.heartPF = Icon("Heart");
        f.heartPF.tag = "Heart";
        f.healthDisplayStartPoint = Panel("Hearts");
        f.crossHairs = new GameObject("Crosshairs").transform;
        f.luna = luna.transform;
        f.spriteRenderer = luna.AddComponent<SpriteRenderer>();
        f.cameraColorPostProcessor = fx.gameObject.AddComponent<ColorAdjustmentController>();
        // The names and the prefabs are paired by index, and Hit in the enemy test spawns prefab 0
        // (crystal) or prefab 1 (purpleberry).
        f.throwItemNames = new[] { "crystal", "purpleberry" };
        f.throwItemPrefabs = new[] { Item("crystal"), Item("purpleberry") };
        // A range of 2 reaches the barrier that the slap test puts at x 1.5.
        f.waterSlapRange = 2;
        f.waterSlapDamage = 1;
        PlayerWaterController w = luna.AddComponent<PlayerWaterController>();
        w.waterDropPF = Icon("Drop");
        w.waterDisplayStartPoint = Panel("Drops");
        w.waterContainerIcon = new GameObject("Cup", typeof(Image));
        w.vignette = fx.gameObject.AddComponent<VignetteController>();
        PlayerPrefs.SetFloat("CurrentHealth", 5);
        return f;
    }

    [Fact]
    public void ThrowSpendsLimitedItemsAndTheItemDropsAtTheEndOfItsRange()
    {
        PlayerFighter f = null;
        Build(() => f = Luna());
        // With the mouse off and nothing to lock on to, the crosshairs sit at (5, 0, 0). That is
        // the same distance of 5 that Aim(8, 0) is clamped to in the crosshair test.
        PlayerPrefs.SetInt("UsingMouse", 0);
        PlayerPrefs.SetInt("CurrentlySelectedThrow", 1);
        Frame();
        // There is only one crystal, so the first throw uses it up. The second press then spawns
        // nothing and shows "Out of crystal!".
        Inventory.PlayerInventory.AddItem(new InventoryItem("crystal", 1), true);
        Frame();
        Near(new Vector3(5, 0, 0), f.crossHairs.position);
        InputSim.PressAction("Throw");
        Run(.3f);
        // 0.3 s after the press the thrown crystal is on layer 9. A second later it is gone, and
        // the pickup lies between x 5 and 5.5, at the end of its range.
        Assert.Equal(9, Object.FindObjectOfType<Throwable>().gameObject.layer);
        Assert.False(Inventory.PlayerInventory.ContainsItem("crystal"));
        Run(1);
        Assert.Null(Object.FindObjectOfType<Throwable>());
        Assert.InRange(GameObject.Find("crystal pickup(Clone)").transform.position.x, 5, 5.5f);
        InputSim.PressAction("Throw");
        Run(.5f);
        Assert.Null(Object.FindObjectOfType<Throwable>());
        Assert.Equal("Out of crystal!", AlertDisplay.MyAlertDisplay.alertText.text);
    }

    [Fact]
    public void CrosshairsFollowTheMouseInRangeTheStickAndAutoLock()
    {
        PlayerFighter f = null;
        Build(() =>
        {
            f = Luna();
            // This Enemy on layer 10 at (3, 1.5) is the target that auto-lock must snap to later
            // in the test.
            new GameObject("Crow", typeof(BoxCollider2D), typeof(SpriteRenderer)) { tag = "Enemy", layer = 10 }.transform.position = new Vector3(3, 1.5f, 0);
        });
        PlayerPrefs.SetInt("CurrentlySelectedThrow", 1);
        Frame();
        // Moves the mouse to the screen point of world (x, y), steps one frame, and expects the
        // crosshairs at (ex, ey).
        void Aim(float x, float y, float ex, float ey)
        {
            InputSim.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
            Frame();
            Near(new Vector3(ex, ey, 0), f.crossHairs.position);
        }
        Aim(2, 1, 2, 1);
        // The point (8, 0) is 8 units out, so it is clamped to 5 along the same direction, which
        // gives (5, 0).
        Aim(8, 0, 5, 0);
        Aim(-1, 3, 5, 0);
        Settings s = Settings.GameSettings;
        // With the mouse off, the mouse position no longer counts and the crosshairs return to (5,
        // 0). With auto-lock on, they jump to the Crow at (3, 1.5).
        s.SetUsingMouse(false);
        Aim(0, 0, 5, 0);
        s.SetAutoLock(true);
        Aim(0, 0, 3, 1.5f);
        s.SetUsingController(true);
        s.SetAutoLock(false);
        // Holding the aim stick down for 1 s must keep the crosshairs 5 units from Luna, to 3
        // decimal places, and move them below y = -3.
        InputSim.SetAxis("AimVertical", -1);
        Run(1);
        Assert.Equal(5, Vector2.Distance(f.crossHairs.position, f.luna.position), 3);
        Assert.True(f.crossHairs.position.y < -3);
    }

    [Fact]
    public void AttacksEmptyHeartsOutsideTheSafeWindowAndDeathRespawnsAndResetsTheScene()
    {
        PlayerFighter f = null;
        Attacker bee = null;
        Build(() =>
        {
            f = Luna();
            bee = Make<Attacker>("Bee");
            bee.attackDamage = 2.5f;
            bee.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            bee.transform.position = new Vector3(9, 9, 0);
        });
        // A first run has no saved health: Luna starts with maxHealth
        PlayerPrefs.DeleteAll();
        // Moves the bee onto Luna for one frame and then away for one frame, so each call counts
        // as one separate touch.
        void Sting()
        {
            bee.transform.position = f.transform.position;
            Frame();
            bee.transform.position = new Vector3(9, 9, 0);
            Frame();
        }
        Frame();
        // The sting one frame after start takes nothing. Of the two stings after 3 s only one
        // lands, so 5 - 2.5 = 2.5.
        Sting();
        Assert.Equal(5, f.Health);
        Run(3);
        Sting();
        Sting();
        Assert.Equal(2.5f, f.Health);
        // Each heart holds one point of health, so 2.5 shows as full, full, half, empty, empty.
        Assert.Equal(new[] { 1, 1, .5f, 0, 0 }, f.healthDisplay.ConvertAll(h => h.transform.GetChild(0).GetComponent<Image>().fillAmount));
        Run(3);
        // The third sting brings health to 0, and the "Luna" input category must switch off while
        // she is dead.
        Sting();
        Assert.False(InputSim.IsCategoryEnabled("Luna"));
        // Three seconds later she must be back at full health at the respawn point with input on,
        // and the StoryLog must have heard ResetScene.
        Run(3);
        Assert.Equal(5, f.Health);
        Near(new Vector3(0, -3, 0), f.transform.position);
        Assert.Contains("ResetScene", Heard());
        Assert.True(InputSim.IsCategoryEnabled("Luna"));
        // Healing at full health stays capped at 5.
        f.adjustHealth(1.5f);
        Assert.Equal(5, f.Health);
        Assert.All(f.healthDisplay, h => Assert.Equal(1, h.transform.GetChild(0).GetComponent<Image>().fillAmount));
    }

    [Fact]
    public void AnEnemyBerryPoisonsLunaOnceAndTheSavedStateFollowsTheCure()
    {
        PlayerFighter f = null;
        Build(() => (f = Luna()).GetComponent<PlayerWaterController>().waterUseTime = 99);
        Run(3.1f);
        // This is a berry that is not player-throwable, spawned at the origin on Luna. It must
        // take 1 point of health (5 → 4), turn every heart purple, and start the HitByBerry
        // monologue.
        Object.Instantiate(Item("purpleberry", false));
        Run(.1f);
        Assert.Equal(4, f.Health);
        Assert.All(GameObject.FindGameObjectsWithTag("Heart"), h => Assert.Equal(new Color(.5f, 0, .5f, 1), h.GetComponent<Image>().color));
        Assert.Contains("Monologue.HitByBerry", Heard());
        // After 30 s the poison must have taken 0.1 more, leaving 3.9.
        Run(30);
        Assert.Equal(3.9f, f.Health, 3);
        f.SaveHealth();
        Assert.Equal(1, PlayerPrefs.GetInt("$luna_is_poisoned"));
        // After StopPoison, 30 more seconds must cost nothing. The saved health then stays at 3.9
        // and the poisoned flag is saved as 0.
        f.StopPoison();
        Run(30);
        f.SaveHealth();
        Assert.Equal(3.9f, PlayerPrefs.GetFloat("CurrentHealth"), 3);
        Assert.Equal(0, PlayerPrefs.GetInt("IsPoisoned"));
    }

    [Fact]
    public void ThrownItemsHurtPoisonAndKillAnEnemyThroughItsHitbox()
    {
        PlayerFighter f = null;
        EnemyController e = null;
        Build(() =>
        {
            f = Luna();
            e = Make<EnemyController>("Crow");
            e.lowHealth = 1;
            e.healthBar = Make<Image>("Bar");
            e.rb2D = e.gameObject.AddComponent<Rigidbody2D>();
            e.gameObject.AddComponent<Low>();
            GameObject box = new GameObject("Hitbox", typeof(BoxCollider2D), typeof(HitParent)) { tag = "Enemy" };
            box.transform.SetParent(e.transform, false);
            box.GetComponent<HitParent>().hitParent = true;
            e.transform.position = new Vector3(3, 0, 0);
        });
        // Reads the ThreatLevel parameter of the music event. It must be 1 while the Crow is alive
        // and 0 after it dies.
        float Threat()
        {
            MusicManager.MyMusicManager.musicPlayer.EventInstance.getParameterByName("ThreatLevel", out float v);
            return v;
        }
        // Spawns the chosen throw prefab right on the enemy and steps one frame so it hits.
        void Hit(int item)
        {
            Object.Instantiate(f.throwItemPrefabs[item], e.transform.position, Quaternion.identity);
            Frame();
        }
        Frame();
        Assert.Equal(1, Threat());
        Hit(0);
        // One crystal must leave the health bar at 2/3 full.
        Assert.Equal(2 / 3f, e.healthBar.fillAmount, 3);
        // The berry brings health down to lowHealth (1) and must fire OnLowHealth once. Poison
        // then takes 0.1 over 30 s and fires it a second time.
        Hit(1);
        Assert.Equal(1, e.Health);
        Assert.Equal(1, e.GetComponent<Low>().n);
        Run(30);
        Assert.Equal(.9f, e.Health, 3);
        Assert.Equal(2, e.GetComponent<Low>().n);
        Hit(0);
        // Unity's == returns true for a destroyed object, so this checks that the last crystal
        // killed the Crow.
        Assert.True(e == null);
        Assert.Equal(0, Threat());
    }

    [Fact]
    public void OneSlapPerCooldownChipsAndBreaksABarrier()
    {
        BreakableObject b = null;
        Build(() =>
        {
            Luna();
            b = Make<BreakableObject>("Barrier");
            b.maxHP = 2;
            b.unbroken = new GameObject("Whole");
            b.broken = new GameObject("Rubble");
            b.particleSystemOnHit = b.gameObject.AddComponent<ParticleSystem>();
            b.gameObject.AddComponent<BoxCollider2D>();
            b.transform.position = new Vector3(1.5f, 0, 0);
        });
        Frame();
        InputSim.PressAction("InteractMelee");
        Frame();
        // The second press comes one frame after the first, so it falls inside the cooldown. Only
        // one of the 2 HP is lost: the particles play and the whole barrier stays.
        InputSim.PressAction("InteractMelee");
        Run(.3f);
        Assert.True(b.particleSystemOnHit.isPlaying);
        Assert.True(b.unbroken.activeSelf);
        Assert.Equal(.9f, PlayerPrefs.GetFloat("CurrentWater"), 3);
        Run(.3f);
        // After 0.6 s, outside the cooldown, one more slap takes the last HP and swaps the barrier
        // for the rubble.
        InputSim.PressAction("InteractMelee");
        Run(.3f);
        Assert.True(b.broken.activeSelf);
        Assert.False(b.unbroken.activeSelf);
    }

    [Fact]
    public void WaterSwallowsOnlyACrystalAtRest()
    {
        GameObject[] things = null;
        Build(() =>
        {
            // A 9×9 trigger at the origin covers all three bodies, including the one moved up 2.
            BoxCollider2D pond = Make<ObjectWaterInteraction>("Pond").gameObject.AddComponent<BoxCollider2D>();
            pond.size = new Vector2(9, 9);
            pond.isTrigger = true;
            things = new[] { "Crystal", "crystal (1)", "Key" }.Select(n => new GameObject(n, typeof(Rigidbody2D), typeof(CircleCollider2D))).ToArray();
            things[0].transform.position = Vector3.up * 2;
            things[1].GetComponent<Rigidbody2D>().velocity = Vector2.right;
        });
        // After 0.5 s only the resting "Crystal" must be gone. The moving "crystal (1)" and the
        // resting "Key" must both still exist.
        Run(.5f);
        Assert.True(things[0] == null);
        Assert.False(things[1] == null || things[2] == null);
    }
}
