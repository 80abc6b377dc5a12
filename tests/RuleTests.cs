/*
 * Checks the thresholds behind the jobs. It covers the HUD colour bands at 61, 60, 41 and 40
 * health, the cap at 100, the floor at 0 with death there, and an exit without treasure. Each case
 * seeds CurrentHealth before Continue loads it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, at the bounds where a fault could hide.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void HudColourIsGreenOver60YellowOver40ElseRed()
    {
        Color green = new Color32(0, 255, 4, 255);
        Color yellow = new Color32(255, 255, 0, 255);
        Color red = new Color32(255, 70, 76, 255);
        foreach ((float health, Color colour) in new[] { (61f, green), (60f, yellow), (41f, yellow), (40f, red) })
        {
            Restart();
            PlayerPrefs.SetFloat("CurrentHealth", health);
            Level("Continue");
            Assert.Equal(colour, Image("HealthFill").color);
        }
    }

    [Fact]
    public void HealthStaysWithin0And100AndDeathComesAtZero()
    {
        PlayerPrefs.SetFloat("CurrentHealth", 70f);
        Level("Continue");
        Act("Move", -1f, 0f);
        Until(() => Manager.currentHealth != 70f);
        // From 70, the potion's 50 would give 120, so reading 100 shows the cap.
        Assert.Equal(100f, Manager.currentHealth);

        Restart();
        PlayerPrefs.SetFloat("CurrentHealth", 3f);
        Level("Continue");
        Animator hero = HeroAnimator;
        Act("Move", 1f, 0f);
        Until(() => Manager.isPoisoned);
        Act("Move", 0f, 0f);
        Assert.Equal(1f, Manager.currentHealth);
        Until(() => Manager.currentHealth != 1f, 2.1f);
        // At 3, the green touch's 2 leaves 1, and the next poison tick of 2 must stop at 0, which
        // triggers Dead.
        Assert.Equal(0f, Manager.currentHealth);
        Until(() => hero.TriggerCount("Dead") == 1, 0.1f);
    }

    [Fact]
    public void ExitWithoutTheTreasureSavesThePositionButLoadsNothing()
    {
        Level();
        WalkTo(21f);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("PlayerYPosition"));
        Engine.Wait(2f);
        Assert.Equal(3, Scene);
    }
}
