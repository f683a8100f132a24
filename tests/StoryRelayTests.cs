/*
 * Checks that story events reach a Listener made under a StorypointMessenger's transform when a
 * timer runs out, when a fade to black finishes and when all five minigame targets are hit. Each
 * test builds its objects inside Build and lets one Frame pass before acting. It then advances
 * time with Run and reads the Listener's counters. The Listener is reached only through the method
 * name "TimeIsUp", so that string must match in every call.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryRelayTests : GameTest
{
    /// <summary>
    /// Gets the event by method name; heard counts each delivery, and alphaHeard keeps the black
    /// screen's alpha at that moment, or 0 when no screen is set.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public int heard;
        public Image screen;
        public float alphaHeard;
        void TimeIsUp() { heard++; alphaHeard = screen != null ? screen.color.a : 0; }
    }

    [Fact]
    public void TimerCountsDownAndRelaysItsEventOnce()
    {
        Timer timer = null;
        Listener listener = null;
        Build(() =>
        {
            StorypointMessenger messenger = Make<StorypointMessenger>("Messenger");
            listener = Make<Listener>("Story", messenger.transform);
            timer = Make<Timer>("Timer");
            timer.timeText = Make<Text>("TimeText");
            timer.timerObject = timer.timeText.gameObject;
        });
        Frame();
        timer.startTimer(1f, "TimeIsUp");
        // Half a second into a one-second timer nothing has arrived; after a further second the
        // event has come once and the timer object is hidden.
        Run(0.5f);
        Assert.Equal(0, listener.heard);
        Run(1f);
        Assert.Equal(1, listener.heard);
        Assert.False(timer.timerObject.activeSelf);
        // Stopping a timer that has already run out must not send the event a second time.
        timer.stopTimer();
        Assert.Equal(1, listener.heard);
    }

    [Fact]
    public void FadeRelaysItsEventOnceBlackThroughTheFirstMessengerOnly()
    {
        FadeToBlackController fader = null;
        Listener listener = null, second = null;
        Build(() =>
        {
            listener = Make<Listener>("Story", Make<StorypointMessenger>("Messenger").transform);
            second = Make<Listener>("Story", Make<StorypointMessenger>("Messenger2").transform);
            fader = Make<FadeToBlackController>("Fader");
            listener.screen = Make<Image>("Black");
            listener.screen.color = new Color(0, 0, 0, 0);
            fader.blackScreen = listener.screen.gameObject;
        });
        Frame();
        // By the end of the first frame the second messenger's listener has been destroyed, so
        // Unity's null check is true and only the first listener can hear the fade.
        Assert.True(second == null);
        fader.fadeToBlack(0.01f, true, "TimeIsUp");
        Run(1f);
        Assert.Equal(0, listener.heard);
        // After one second the fade is only part way, with alpha between 0.3 and 0.9, and the
        // event has not been sent yet.
        Assert.InRange(listener.screen.color.a, 0.3f, 0.9f);
        Run(4f);
        Assert.Equal(1, listener.heard);
        // The event arrives only once the screen is fully black, and by the end of the run the
        // screen has faded back to transparent.
        Assert.True(listener.alphaHeard >= 1f);
        Assert.True(listener.screen.color.a <= 0f);
    }

    [Fact]
    public void TargetsScoreOnceEachThroughTheStoryManagerAndFiveStopTheTimer()
    {
        Timer timer = null;
        Listener listener = null;
        MinigameScoreController score = null;
        MinigameTargetController[] targets = new MinigameTargetController[5];
        Sprite broken = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Build(() =>
        {
            StorypointMessenger messenger = Make<StorypointMessenger>("Messenger");
            listener = Make<Listener>("Listener", messenger.transform);
            Scene1_1_Storypoints story = Make<Scene1_1_Storypoints>("Story", messenger.transform);
            // The storypoints component is disabled yet is still expected to pass the final score
            // on to the listener.
            story.enabled = false;
            score = story.minigameScoreController = Make<MinigameScoreController>("Score");
            score.currentScoreString = Make<Text>("ScoreText");
            score.timer = timer = Make<Timer>("Timer");
            timer.timerObject = timer.gameObject;
            timer.timeText = Make<Text>("TimeText");
            for (int i = 0; i < 5; i++)
            {
                targets[i] = Make<MinigameTargetController>("Target");
                targets[i].spriteRender = targets[i].gameObject.AddComponent<SpriteRenderer>();
                targets[i].brokenSprite = broken;
            }
        });
        Frame();
        timer.startTimer(60f, "TimeIsUp");
        targets[0].GetHit(1f);
        // A second hit on the same target, here through the three-argument overload, must not
        // score again, so the text stays at 1/5.
        targets[0].GetHit(1f, 1f, 1f);
        Assert.Equal("1/5", score.currentScoreString.text);
        Assert.Equal(broken, targets[0].spriteRender.sprite);
        for (int i = 1; i < 4; i++)
        {
            targets[i].GetHit(1f, 1f, 1f);
        }
        Assert.Equal(0, listener.heard);
        // The fifth separate target brings the score to 5, which sends one event and stops the
        // 60-second timer.
        targets[4].GetHit(1f);
        Assert.Equal(5, score.getScore());
        Assert.Equal(1, listener.heard);
        Assert.False(timer.timerIsRunning);
    }
}
