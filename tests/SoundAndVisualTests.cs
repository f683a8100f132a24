/*
 * Checks audio, camera, post-processing and FunkyCode lighting components one at a time, each in a
 * small scene built by the test. Emitter makes an FMOD emitter for a named event, Param reads a
 * parameter off an emitter's event instance, and Slot reads one of the sound player's private
 * event fields by reflection. The tests cover the music singleton and switching between music
 * events, the two-slot sound effect player, eased zoom and screen effects, animating only on
 * screen, sprite mesh mapping, the day light cycle, and light blinking, light counting and day
 * tile visibility.
 */
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using FMOD.Studio;
using FMODUnity;
using FunkyCode;
using FunkyCode.LightingSettings;
using FunkyCode.Utilities;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;
using Light2D = FunkyCode.Light2D;

public class SoundAndVisualTests : GameTest
{
    /// <summary>
    /// The active state is set last, so an emitter made inactive still has its event reference.
    /// </summary>
    static StudioEventEmitter Emitter(string name, string path, bool active)
    {
        StudioEventEmitter e = Make<StudioEventEmitter>(name);
        e.EventReference = EventReference.Find(path);
        e.gameObject.SetActive(active);
        return e;
    }

    /// <summary>
    /// Reads the named parameter into v and returns it; the call's result code is not checked.
    /// </summary>
    static float Param(StudioEventEmitter e, string name)
    {
        e.EventInstance.getParameterByName(name, out float v);
        return v;
    }

    /// <summary>
    /// Reads the named private EventInstance field of the player by reflection and returns its
    /// event path.
    /// </summary>
    static string Slot(SoundEffectsPlayer p, string field)
    {
        return ((EventInstance)typeof(SoundEffectsPlayer).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p)).path;
    }

    static Camera MainCamera()
    {
        Camera cam = Make<Camera>("Main");
        cam.gameObject.tag = "MainCamera";
        return cam;
    }

    /// <summary>
    /// A second MusicManager named Copy is expected to be removed, leaving the first as
    /// MyMusicManager.
    /// </summary>
    [Fact]
    public void MusicSwitchesBetweenMainBattleOtherEventsAndDelayedRestart()
    {
        MusicManager music = null;
        GameObject other = null;
        Build(() =>
        {
            music = Make<MusicManager>("Music");
            music.musicPlayer = Emitter("Main", "event:/Music/Main", true);
            other = Emitter("Boss", "event:/Music/Boss", false).gameObject;
            Make<MusicManager>("Copy");
        });
        Frame();
        Assert.Same(music, MusicManager.MyMusicManager);
        Assert.Null(GameObject.Find("Copy"));

        // Battle music sets ThreatLevel to 1, softening sets Pause to 1, and the named parameter
        // goes straight to the main emitter; the stop and full-volume calls set both back to 0.
        music.PlayBattleMusic();
        music.SoftenMusic();
        music.TriggerMainMusicParameter("Area", 2);
        Assert.Equal(2, Param(music.musicPlayer, "Area"));
        Assert.Equal(1, Param(music.musicPlayer, "ThreatLevel"));
        Assert.Equal(1, Param(music.musicPlayer, "Pause"));
        music.StopBattleMusic();
        music.MusicFullVolume();
        Assert.Equal(0, Param(music.musicPlayer, "ThreatLevel"));
        Assert.Equal(0, Param(music.musicPlayer, "Pause"));

        // Playing another event stops the main music. A parameter trigger aimed at an object with
        // no emitter is expected to leave the playing event untouched.
        music.PlayOtherMusicEvent(other);
        music.TriggerOtherMusicEvent(other, "BarrierBreak", 1);
        music.TriggerOtherMusicEvent(new GameObject("Silent"), "BarrierBreak", 1);
        Assert.False(music.musicPlayer.IsPlaying());
        Assert.True(other.GetComponent<StudioEventEmitter>().IsPlaying());
        Assert.Equal(1, Param(other.GetComponent<StudioEventEmitter>(), "BarrierBreak"));
        music.StopOtherMusicEvent(other, false);
        Assert.False(other.activeSelf);
        // After a 1 second delayed start the main music object is still inactive at 0.5 seconds
        // and playing by 1.1 seconds.
        music.WaitAndStartMainMusic(1f);
        Run(0.5f);
        Assert.False(music.musicPlayer.gameObject.activeSelf);
        Run(0.6f);
        Assert.True(music.musicPlayer.IsPlaying());

        // Playing another event while a 0.5 second delayed start is pending keeps the main music
        // off a full second later. StartMainMusic then deactivates the other event and plays the
        // main one.
        music.WaitAndStartMainMusic(0.5f);
        music.PlayOtherMusicEvent(other);
        Run(1f);
        Assert.False(music.musicPlayer.gameObject.activeSelf);
        music.StartMainMusic();
        Assert.False(other.activeSelf);
        Assert.True(music.musicPlayer.IsPlaying());
    }

    /// <summary>
    /// Hit goes to event2 because Splash in event1 is still playing. After 1.1 seconds Chime takes
    /// event1 again, and the started-event list keeps all three in order.
    /// </summary>
    [Fact]
    public void SoundEffectTakesTheSecondSlotOnlyWhileTheFirstPlays()
    {
        SoundEffectsPlayer sfx = null;
        Build(() => sfx = Make<SoundEffectsPlayer>("Sfx"));
        Frame();
        sfx.PlayGlobalSoundEffect("Splash");
        sfx.PlayGlobalSoundEffect("Hit");
        Assert.Equal("event:/SoundEffects/Splash", Slot(sfx, "event1"));
        Assert.Equal("event:/SoundEffects/Hit", Slot(sfx, "event2"));
        Run(1.1f);
        sfx.PlayGlobalSoundEffect("Chime");
        Assert.Equal("event:/SoundEffects/Chime", Slot(sfx, "event1"));
        Assert.Equal(new[] { "event:/SoundEffects/Splash", "event:/SoundEffects/Hit", "event:/SoundEffects/Chime" }, RuntimeManager.StartedEvents);
    }

    [Fact]
    public void CameraZoomAndScreenEffectsEaseToTheirTargets()
    {
        Camera cam = null;
        CinemachineVirtualCamera vcam = null;
        Volume volume = null;
        Build(() =>
        {
            cam = MainCamera();
            vcam = Make<CinemachineVirtualCamera>("Vcam");
            vcam.gameObject.AddComponent<CameraZoom>().zoomSpeed = 2;
            volume = Make<Volume>("Volume");
            volume.profile.Add<ColorAdjustments>(true);
            volume.profile.Add<Vignette>(true);
            volume.gameObject.AddComponent<ColorAdjustmentController>();
            volume.gameObject.AddComponent<VignetteController>();
        });
        Frame();
        volume.profile.TryGet(out ColorAdjustments colour);
        volume.profile.TryGet(out Vignette vignette);
        // Each of the three changes targets a value over time: zoom to size 12 at speed 2, a red
        // filter over 1 second and a 0.8 red vignette over 1 second.
        vcam.GetComponent<CameraZoom>().ZoomToSize(12);
        volume.GetComponent<ColorAdjustmentController>().ChangeColor(Color.red, 1f);
        volume.GetComponent<VignetteController>().ChangeVignette(0.8f, Color.red, 1f);
        // Halfway through a 1 second change, green goes from 1 to about 0.5 and the vignette from
        // 0 to about 0.4; the lens is expected between 10.8 and 11.2.
        Run(0.5f);
        Assert.InRange(vcam.m_Lens.OrthographicSize, 10.8f, 11.2f);
        Assert.InRange(colour.colorFilter.value.g, 0.4f, 0.6f);
        Assert.InRange(vignette.intensity.value, 0.4f, 0.6f);
        Run(0.6f);
        Assert.Equal(12, cam.orthographicSize);
        Assert.Equal(Color.red, colour.colorFilter.value);
        Assert.Equal(0.8f, vignette.intensity.value);
        Assert.Equal(Color.red, vignette.color.value);

        vcam.GetComponent<CameraZoom>().ZoomToSize(9);
        Run(1.6f);
        Assert.Equal(9, cam.orthographicSize);
        // Both resets take effect at once, giving a white filter and zero vignette intensity
        // without waiting.
        volume.GetComponent<ColorAdjustmentController>().ResetColor();
        volume.GetComponent<VignetteController>().ResetVignette();
        Assert.Equal(Color.white, colour.colorFilter.value);
        Assert.Equal(0, vignette.intensity.value);

        // A longer time fades slower, a second call replaces the first, and a reset stays
        volume.GetComponent<VignetteController>().ChangeVignette(1, Color.black, 2);
        // Each call aims for intensity 1 over 2 seconds. A quarter of the way in, the value should
        // lie between 0.2 and 0.3, which the repeated call must not speed up.
        volume.GetComponent<VignetteController>().ChangeVignette(1, Color.black, 2);
        Run(0.5f);
        Assert.InRange(vignette.intensity.value, 0.2f, 0.3f);
        volume.GetComponent<VignetteController>().ResetVignette();
        Run(0.5f);
        Assert.Equal(0, vignette.intensity.value);
    }

    [Fact]
    public void SpriteAnimatesOnlyOnScreenAndMeshMapsItsSpriteArea()
    {
        SpriteRenderer bee = null;
        Build(() =>
        {
            MainCamera();
            bee = Make<SpriteRenderer>("Bee");
            bee.transform.position = new Vector3(50, 0, 0);
            bee.gameObject.AddComponent<Animator>();
            bee.gameObject.AddComponent<AnimateOnVisible>();
        });
        Animator animator = bee.GetComponent<Animator>();
        Frame();
        Assert.False(animator.enabled);
        // At x 50 the sprite is off screen and its animator is off; at the origin it is on, and
        // moving it back turns the animator off again.
        bee.transform.position = Vector3.zero;
        Frame();
        Assert.True(animator.enabled);
        bee.transform.position = new Vector3(50, 0, 0);
        Frame();
        Assert.False(animator.enabled);

        // With no sprite Get returns null. A 64 pixel square at 100 pixels per unit gives vertices
        // at ±0.32. The rect spans u 0.25 to 0.5 and v 0 to 0.5 of the 256 by 128 texture, and
        // with (0.5, 0) passed after the scale the expected u range narrows to 0.375 to 0.5.
        SpriteMesh spriteMesh = new SpriteMesh();
        Assert.Null(spriteMesh.Get(bee, Vector2.one, Vector2.zero, Vector2.one));
        bee.sprite = Sprite.Create(new Texture2D(256, 128), new Rect(64, 0, 64, 64), new Vector2(0.5f, 0.5f), 100);
        Mesh mesh = spriteMesh.Get(bee, Vector2.one, new Vector2(0.5f, 0), Vector2.one);
        Assert.Equal(new[] { new Vector3(-0.32f, -0.32f), new Vector3(0.32f, -0.32f), new Vector3(0.32f, 0.32f), new Vector3(-0.32f, 0.32f) }, mesh.vertices);
        Assert.Equal(new[] { new Vector2(0.375f, 0), new Vector2(0.5f, 0), new Vector2(0.5f, 0.5f), new Vector2(0.375f, 0.5f) }, mesh.uv);
    }

    [Fact]
    public void LightCycleSetsShadowAndDarknessFromTheTimeOfDay()
    {
        Profile profile = new Profile();
        profile.lightmapPresets.list = new[] { new LightmapPreset { darknessColor = Color.red }, new LightmapPreset() };
        Lighting2D.Profile = profile;
        Gradient night = new Gradient();
        night.SetKeys(new[] { new GradientColorKey(Color.black, 0), new GradientColorKey(Color.blue, 1) }, new[] { new GradientAlphaKey(1, 0) });
        LightCycle cycle = null;
        Build(() =>
        {
            cycle = Make<LightCycle>("Cycle");
            cycle.dayProperties.shadowOffset = 30;
            // The shadow curves give height -1 + 4t and alpha -1 + 2t, so at t 0.25 they give 0
            // and -0.5, and at t 0.75 they give 2 and 0.5.
            cycle.dayProperties.shadowHeight = AnimationCurve.Linear(0, -1, 1, 3);
            cycle.dayProperties.shadowAlpha = AnimationCurve.Linear(0, -1, 1, 1);
            // Preset 0 pairs with a null buffer and keeps its red darkness. Preset 1 takes the
            // black-to-blue gradient at t. The third buffer has no preset, and the log counter
            // checks that this logs nothing.
            cycle.nightProperties = new[] { null, new LightCycleBuffer { gradient = night }, new LightCycleBuffer() };
        });
        DayLightingSettings day = Lighting2D.DayLightingSettings;
        int errors = 0;
        Application.LogCallback log = (c, s, t) => errors++;
        Application.logMessageReceived += log;
        cycle.SetTime(0.25f);
        Frame();
        Application.logMessageReceived -= log;
        Assert.Equal(0, errors);
        // Direction follows 30 + 360t, giving 120 at t 0.25. The expected height of 0.01 and alpha
        // of 0 sit above the curve values of 0 and -0.5.
        Assert.Equal(120, day.direction, 3);
        Assert.Equal(0.01f, day.height, 4);
        Assert.Equal(0, day.ShadowColor.a);
        Assert.Equal(Color.red, profile.lightmapPresets.list[0].darknessColor);
        Assert.Equal(new Color(0, 0, 0.25f, 1), profile.lightmapPresets.list[1].darknessColor);
        // At t 0.75: direction 30 + 270 = 300, height 2, alpha 0.5 and blue 0.75.
        cycle.SetTime(0.75f);
        Frame();
        Assert.Equal(300, day.direction, 3);
        Assert.Equal(2, day.height, 4);
        Assert.Equal(0.5f, day.ShadowColor.a, 4);
        Assert.Equal(new Color(0, 0, 0.75f, 1), profile.lightmapPresets.list[1].darknessColor);
    }

    [Fact]
    public void LightsBlinkInRealTimeAreCountedByCollidersAndDayTilesMeetTheCamera()
    {
        Light2D blinking = null, lamp = null;
        LightEventListenerCount listener = null;
        Build(() =>
        {
            blinking = Make<Light2D>("Blink");
            blinking.transform.position = new Vector3(3, 0, 0);
            LightBlink blink = blinking.gameObject.AddComponent<LightBlink>();
            blink.secondaryColor = Color.clear;
            lamp = Make<Light2D>("Lamp");
            lamp.transform.position = new Vector3(20, 0, 0);
            listener = Make<LightCollider2D>("Tree").gameObject.AddComponent<LightEventListenerCount>();
        });
        // With the time scale at zero the blink still advances, so it is expected to run on real
        // time rather than scaled time.
        Time.timeScale = 0;
        Run(1.58f);
        Assert.Equal(1, blinking.color.a, 1);
        Assert.Equal(0.5f, blinking.meshMode.alpha, 1);
        Assert.Equal(new[] { blinking }, listener.lights);
        // At x 3 the blinking light is counted by the tree's collider and the lamp at x 20 is not.
        // After the lamp moves to (0, 4) and the blinking light moves to x 30, only the lamp is
        // counted.
        lamp.transform.position = new Vector3(0, 4, 0);
        blinking.transform.position = new Vector3(30, 0, 0);
        Run(1.56f);
        Assert.Equal(0, blinking.color.a, 1);
        Assert.Equal(0, blinking.meshMode.alpha, 1);
        Assert.Equal(new[] { lamp }, listener.lights);
        // Toggling the listener's object off and on must leave the same single light in its list
        // after a frame.
        listener.gameObject.SetActive(false);
        listener.gameObject.SetActive(true);
        Frame();
        Assert.Equal(new[] { lamp }, listener.lights);

        List<Polygon2> Square(float x) => new List<Polygon2> { new Polygon2(new[] { new Vector2(x, 0), new Vector2(x + 1, 0), new Vector2(x + 1, 1), new Vector2(x, 1) }) };
        Lighting2D.DayLightingSettings.direction = 180;
        DayLightingTile near = new DayLightingTile { polygons = Square(9) };
        // The square at x 9 counts as in a camera only once a main camera exists; the square at x
        // 20 does not.
        Assert.False(near.InAnyCamera());
        MainCamera();
        Assert.True(near.InAnyCamera());
        Assert.False(new DayLightingTile { polygons = Square(20) }.InAnyCamera());
    }
}
