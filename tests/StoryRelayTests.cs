using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryRelayTests : GameTest
{
    class Listener : MonoBehaviour
    {
        public int heard;
        void TimeIsUp() { heard++; }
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
        Run(0.5f);
        Assert.Equal(0, listener.heard);
        Run(1f);
        Assert.Equal(1, listener.heard);
        Assert.False(timer.timerObject.activeSelf);
        timer.stopTimer();
        Assert.Equal(1, listener.heard);
    }
}
