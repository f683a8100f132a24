/*
 * Takes Luna's water through one full cycle: it drains over time, refills at a trigger on layer 4,
 * grows with a larger container and ends the scene when it runs out. Each refill is a simulated
 * InteractMelee press. The checks read the display fill, the saved CurrentWater value, the
 * vignette intensity and the sounds heard.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class WaterTests : GameTest
{
    [Fact]
    public void WaterDrainsRefillsAtTheRiverGrowsWithTheCanteenAndKillsAtZero()
    {
        PlayerWaterController w = null;
        Build(() =>
        {
            w = CombatTests.Luna().GetComponent<PlayerWaterController>();
            w.waterUseTime = 1;
            BoxCollider2D river = new GameObject("River") { layer = 4 }.AddComponent<BoxCollider2D>();
            river.isTrigger = true;
            river.transform.position = new Vector3(9, 0, 0);
        });
        Frame();
        PlayerTasks.Tasks.AddTask("Fill up cup by the river");
        w.vignette.GetComponent<Volume>().profile.TryGet(out Vignette v);
        void Refill()
        {
            InputSim.PressAction("InteractMelee");
            Frame();
        }
        // With waterUseTime at 1, 8.1 seconds leave 0.2 of one cup, both shown and saved.
        Run(8.1f);
        Assert.Single(w.waterDisplay);
        Assert.Equal(.2f, w.waterDisplay[0].transform.GetChild(0).GetComponent<Image>().fillAmount, 3);
        Assert.Equal(.2f, PlayerPrefs.GetFloat("CurrentWater"), 3);
        // Away from the river the press does not refill; it lowers water from 0.2 to 0.1.
        Refill();
        Assert.Equal(.1f, w.GetCurrentWaterPercent(), 3);
        Run(.5f);
        Assert.True(v.intensity.value > 0);
        Assert.Contains("RunningOut", CombatTests.Heard());
        w.transform.position = new Vector3(9, 0, 0);
        w.waterUseTime = 99;
        Refill();
        Frame();
        Assert.Equal(1, w.GetCurrentWaterPercent());
        Assert.Equal(0, v.intensity.value);
        Assert.True(PlayerTasks.Tasks.TaskIsCompleted("Fill up cup by the river"));
        // The canteen adds a second display, and the same amount of water becomes half the
        // capacity, 1 giving 0.5.
        w.ChangeWaterContainer("wooden canteen");
        Assert.Equal(2, w.waterDisplay.Count);
        Assert.Equal(.5f, w.GetCurrentWaterPercent());
        Run(.6f);
        Refill();
        Assert.Equal(2, PlayerPrefs.GetFloat("CurrentWater"));
        // Using 2 units empties the canteen; Luna's input is disabled, and after 3.1 seconds the
        // scene resets with water back at full.
        w.UseWater(2);
        Assert.False(InputSim.IsCategoryEnabled("Luna"));
        Run(3.1f);
        Assert.Equal(1, w.GetCurrentWaterPercent());
        Assert.Contains("ResetScene", CombatTests.Heard());
    }
}
