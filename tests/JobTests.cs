/*
 * Plays the game end to end through Play's helpers, one test per job. Each test starts at the
 * intro with no saved data, reaches the title, storyline or a level by clicks, then sends input
 * actions and lets time run with Engine.Wait or Until. Assertions read the active scene index (0
 * intro, 1 title, 2 storyline, 3 level 1, 4 level 2, 5 win screen), GameManager fields,
 * PlayerPrefs, UI images and animator state, and count played sounds with Heard. Many tests rely
 * on the level 1 layout: the chest near x -4, the ladder near x -2, the red enemy to the left, and
 * the blue and green enemies to the right.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of shared/jobs.md, in its order, through the example's scenes as a player reaches it.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void IntroFadesInHoldsFadesOutThenLoadsTheTitle()
    {
        // Times add up: 0.75 s in, the fade is mid-way; at 1.75 s it is fully clear; at 4.25 s it
        // is mid-way again while the intro is still shown, and Title then allows up to 10 s for
        // scene 1.
        Engine.Wait(0.75f);
        Assert.InRange(Image("Fade").color.a, 0.3f, 0.7f);
        Engine.Wait(1f);
        Assert.Equal(0f, Image("Fade").color.a);
        Engine.Wait(2.5f);
        Assert.InRange(Image("Fade").color.a, 0.3f, 0.7f);
        Assert.Equal(0, Scene);
        Title();
    }

    [Fact]
    public void ContinueKeepsSavedDataAcrossARestartAndStartResetsIt()
    {
        // The value is saved before Restart so the next start reads it from the file, not from
        // memory.
        PlayerPrefs.SetInt("Coins", 7);
        PlayerPrefs.Save();
        Restart();
        Title();
        Click("Continue");
        Assert.Equal(2, Scene);
        Assert.Equal(7, Manager.coins);

        Restart();
        Title();
        Click("Start");
        Assert.Equal(2, Scene);
        Assert.Equal(0, Manager.coins);
        // The -1 default proves Start wrote the key as 0 rather than deleting it.
        Assert.Equal(0, PlayerPrefs.GetInt("Coins", -1));
    }

    [Fact]
    public void SoundTogglesMuteAndItsIconAndMutedGamePlaysNoEffect()
    {
        Title();
        Click("Sound");
        Assert.False(Manager.soundEffect);
        Assert.True(Engine.Find("MuteIcon").activeSelf);
        Click("Sound");
        Assert.True(Manager.soundEffect);
        Assert.False(Engine.Find("MuteIcon").activeSelf);
        // A third toggle leaves the game muted before Start and Next, so neither start sound may
        // be counted.
        Click("Sound");
        Click("Start");
        Click("Next");
        Assert.Equal(0, Heard("gameStartSFX") + Heard("levelStartSFX"));
    }

    [Fact]
    public void HowToPlaySwapsTheButtonsForTheHelpAndExitUndoesIt()
    {
        string[] buttons = { "Start", "Continue", "HowToPlay" };
        Title();
        Click("HowToPlay");
        // Both the help image and Exit must appear while all three title buttons hide, and Exit
        // must reverse every one of them.
        Assert.True(Engine.Find("HowToPlayImage").activeSelf && Engine.Find("Exit").activeSelf);
        Assert.All(buttons, b => Assert.False(Engine.Find(b).activeSelf));
        Click("Exit");
        Assert.False(Engine.Find("HowToPlayImage").activeSelf || Engine.Find("Exit").activeSelf);
        Assert.All(buttons, b => Assert.True(Engine.Find(b).activeSelf));
    }

    [Fact]
    public void QuitSavesAndQuits()
    {
        Title();
        Click("Quit");
        Assert.True(Engine.quit);
        // Quitting from the title must already have written the save file, read back here as
        // key=value lines.
        Assert.Contains("Coins=0", File.ReadAllLines(PlayerPrefs.FileName));
    }

    [Fact]
    public void StorylinePlaysItsSoundAndNextLoadsLevel1()
    {
        Title();
        Click("Start");
        Assert.Equal(1, Heard("gameStartSFX"));
        Click("Next");
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void HeroRunsBothWaysFacingItsRunAndJumpsOnlyFromTheGround()
    {
        Level();
        Act("Move", 1f, 0f);
        // Run speed is 5 units per second, and localScale.x carries the facing: 1 for right, -1
        // for left.
        Assert.Equal(5f, Velocity.x);
        Assert.Equal(1f, Hero.transform.localScale.x);
        Assert.True(HeroAnimator.GetBool("isRunning"));
        Act("Move", -1f, 0f);
        Assert.Equal(-5f, Velocity.x);
        Assert.Equal(-1f, Hero.transform.localScale.x);
        Act("Move", 0f, 0f);
        Act("Jump", 1f);
        Assert.True(Hero.transform.position.y > 0f);
        float rising = Velocity.y;
        // A second jump in the air must add no lift: one frame later gravity has lowered the
        // vertical speed below the first reading.
        Act("Jump", 1f);
        Assert.True(Velocity.y < rising);
        // Until fails after 30 s, so the hero must land back at exactly y 0.
        Until(() => Hero.transform.position.y == 0f);
    }

    [Fact]
    public void LadderClimbsHangsStillAndLetsGo()
    {
        Level();
        WalkTo(-2f);
        // Pressing up at the ladder climbs past y 1 within 0.3 s and plays the climb sound once,
        // not each frame.
        Act("Move", 0f, 1f);
        Engine.Wait(0.3f);
        Assert.True(Hero.transform.position.y > 1f);
        Assert.True(HeroAnimator.GetBool("isClimbing"));
        Assert.Equal(1, Heard("climbSFX"));
        Act("Move", 0f, 0f);
        float hanging = Hero.transform.position.y;
        Engine.Wait(0.5f);
        // With no input on the ladder the height must not change at all, so gravity must not pull
        // the hero down while climbing.
        Assert.Equal(hanging, Hero.transform.position.y);
        // Moving sideways lets go of the ladder, and the hero falls back to y 0 within 2 s.
        Act("Move", -1f, 0f);
        Until(() => Hero.transform.position.y == 0f, 2f);
        Assert.False(HeroAnimator.GetBool("isClimbing"));
    }

    [Fact]
    public void BowFiresOnAimReleaseTheWayTheHeroFacesAndNotWithoutIt()
    {
        Level();
        // Shooting before HoldingBow must spawn no arrow.
        Shoot();
        Engine.Wait(0.1f);
        Assert.Null(Engine.Find("Arrow(Clone)"));
        Act("Move", -1f, 0f);
        // A left step and stop turn the hero to face left, so the arrow must fly at -7 rather than
        // 7.
        Act("Move", 0f, 0f);
        Act("HoldingBow", 1f);
        Assert.True(HeroAnimator.GetBool("holdingBow"));
        Act("Aim", 1f);
        Assert.True(HeroAnimator.GetBool("Aiming"));
        Act("Aim", 0f);
        Assert.Equal(-7f, Engine.Find("Arrow(Clone)").GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal(1, Heard("loadBowSFX"));
        Assert.Equal(1, Heard("shootBowSFX"));
    }

    [Fact]
    public void ArrowsDamageAndKillAnEnemyAndStopAtGround()
    {
        Level();
        Act("Move", -1f, 0f);
        Act("Move", 0f, 0f);
        Act("HoldingBow", 1f);
        GameObject red = Engine.Find("Red Enemy");
        RedController enemy = red.GetComponent<RedController>();
        Shoot();
        // One arrow costs one of the enemy's 10 health and tints its sprite, which must be white
        // again after 0.25 s.
        Until(() => enemy.health < 10);
        Assert.Equal(9, enemy.health);
        Assert.NotEqual(Color.white, red.GetComponent<SpriteRenderer>().color);
        Engine.Wait(0.25f);
        Assert.Equal(Color.white, red.GetComponent<SpriteRenderer>().color);
        // Nine more shots take health from 9 to 0, which must destroy the enemy and count one
        // defeat, saved as well.
        for (int i = 0; i < 9; i++)
        {
            Shoot();
        }
        Until(() => red == null);
        Assert.Equal(1, Manager.enemies);
        Assert.Equal(1, PlayerPrefs.GetInt("Enemies"));
        Shoot();
        GameObject arrow = Engine.Find("Arrow(Clone)");
        // With the enemy gone, the next arrow is destroyed only after passing x -16.5.
        Until(() => arrow == null);
        Assert.True(arrow.transform.position.x < -16.5f);
    }

    [Fact]
    public void EnemiesTurnAtTheEndOfTheirGroundAndAtWalls()
    {
        Level();
        Transform red = Engine.Find("Red Enemy").transform;
        // The red enemy first walks right and must turn near x -9.5, then walk left and turn back
        // near x -16.5.
        Until(() => red.localScale.x < 0f);
        Assert.InRange(red.position.x, -9.6f, -9.4f);
        Until(() => red.localScale.x > 0f);
        Assert.InRange(red.position.x, -16.6f, -16.4f);
    }

    [Fact]
    public void RedEnemyTouchCostsFiveHealthOnTheHudAndSaved()
    {
        Level();
        Act("Move", -1f, 0f);
        // One touch of the red enemy takes 5 of 100 health. That gives a 0.95 fill, and the bar is
        // green because 95 is over 60.
        Until(() => Manager.currentHealth < 100f);
        Assert.Equal(95f, Manager.currentHealth);
        Assert.Equal(95f, PlayerPrefs.GetFloat("CurrentHealth"));
        Assert.Equal(0.95f, Image("HealthFill").fillAmount);
        Assert.Equal(new Color32(0, 255, 4, 255), Image("HealthFill").color);
    }

    [Fact]
    public void BlueEnemyTouchSlowsForFiveSeconds()
    {
        Level();
        Act("Move", 1f, 0f);
        Until(() => Manager.isSlowed);
        Act("Move", -1f, 0f);
        // While slowed the run speed drops from 5 to 1, and the animator plays at half speed.
        Assert.Equal(-1f, Velocity.x);
        Assert.Equal(0.5f, HeroAnimator.speed);
        Assert.True(Image("SlowedIcon").enabled);
        Until(() => Hero.transform.position.x < 16f);
        Act("Move", 0f, 0f);
        // The walk away plus this wait covers the slow's five seconds, after which the icon, the
        // flag and the saved flag are all cleared.
        Engine.Wait(4f);
        Assert.False(Image("SlowedIcon").enabled);
        Assert.False(Manager.isSlowed);
        Assert.Equal(0, PlayerPrefs.GetInt("IsSlowed"));
        Act("Move", -1f, 0f);
        Assert.Equal(-5f, Velocity.x);
        Assert.Equal(1f, HeroAnimator.speed);
    }

    [Fact]
    public void GreenEnemyPoisonsUntilThePoisonPotion()
    {
        Level();
        Act("Move", 1f, 0f);
        Until(() => Manager.isPoisoned);
        // The green touch costs 2 at once and sets poison.
        Assert.Equal(98f, Manager.currentHealth);
        Assert.True(Image("PoisonedIcon").enabled);
        Act("Move", -1f, 0f);
        // Poison then costs 2 per tick, and the next tick must come within 2.1 s.
        Until(() => Manager.currentHealth == 96f, 2.1f);
        // Walking left reaches the poison potion, which ends the poison, so health must hold for
        // the next 4 s.
        Until(() => !Manager.isPoisoned);
        Act("Move", 0f, 0f);
        Assert.False(Image("PoisonedIcon").enabled);
        float health = Manager.currentHealth;
        Engine.Wait(4f);
        Assert.Equal(health, Manager.currentHealth);
    }

    [Fact]
    public void HealthPotionGivesFifty()
    {
        // Health is saved at 30 before loading so that Continue starts with it. The potion adds
        // 50, giving 80.
        PlayerPrefs.SetFloat("CurrentHealth", 30f);
        Level("Continue");
        Act("Move", -1f, 0f);
        Until(() => Manager.currentHealth > 30f);
        Assert.Equal(80f, Manager.currentHealth);
        Assert.Equal(1, Heard("drinkPotionSFX"));
    }

    [Fact]
    public void CoinsCountAndGoAndTheChestOpensOnce()
    {
        Level();
        // A copy of the chest at x 7 shows that each chest gives its treasure once but a new chest
        // still counts.
        Object.Instantiate(Engine.Find("Chest"), new Vector3(7f, 0f, 0f), Quaternion.identity);
        WalkTo(3.5f);
        Assert.Equal(2, Manager.coins);
        Assert.Equal(2, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(2, Heard("coinSFX"));
        Assert.Null(Engine.Find("Coin"));
        WalkTo(-4f);
        // Walking back over the chest at -4 must neither count again nor fire Opened a second
        // time.
        WalkTo(-2f);
        WalkTo(-4f);
        Assert.Equal(1, Manager.treasures);
        Assert.Equal(1, PlayerPrefs.GetInt("Treasures"));
        Assert.Equal(1, Engine.Find("Chest").GetComponent<Animator>().TriggerCount("Opened"));
        Assert.Equal(1, Heard("chestOpeningSFX"));
        WalkTo(7f);
        Assert.Equal(2, Manager.treasures);
    }

    [Fact]
    public void ExitWithTheChestsTreasureSavesThePositionAndLoadsLevel2()
    {
        Level();
        WalkTo(-4f);
        Act("Move", 1f, 0f);
        // The exit saves the hero's height of 0.5 at once but loads level 2 only about a second
        // later: the scene is still 3 after 0.95 s and must be 4 within 0.1 s more.
        Until(() => PlayerPrefs.GetFloat("PlayerYPosition") == 0.5f);
        Engine.Wait(0.95f);
        Assert.Equal(3, Scene);
        Until(() => Scene == 4, 0.1f);
    }

    [Fact]
    public void NextLevelStartsAtTheSavedHeightHealthPoisonAndSlow()
    {
        ExitLevel1();
        // Level 2 starts at the saved height. Health, poison and slow carry over from the enemies
        // passed on the way out of level 1.
        Assert.InRange(Hero.transform.position.y, 0.4f, 0.5f);
        Assert.True(Manager.currentHealth < 100f);
        Assert.Equal(Manager.currentHealth / 100f, Image("HealthFill").fillAmount);
        Assert.True(Image("PoisonedIcon").enabled && Image("SlowedIcon").enabled);
        Act("Move", 1f, 0f);
        Assert.Equal(1f, Velocity.x);
        Assert.Equal(0.5f, HeroAnimator.speed);
        float health = Manager.currentHealth;
        // Poison keeps costing 2 every 2 s in level 2.
        Engine.Wait(2f);
        Assert.Equal(health - 2f, Manager.currentHealth);
    }

    [Fact]
    public void SpikesKillOnceThenTheTitleLoadsWithDataReset()
    {
        Level();
        Animator hero = HeroAnimator;
        Act("Move", 1f, 0f);
        Until(() => hero.TriggerCount("Dead") > 0);
        // The spikes lie between x 23.5 and 25.5, and death throws the hero up at speed 20.
        Assert.InRange(Hero.transform.position.x, 23.5f, 25.5f);
        Assert.Equal(20f, Velocity.y);
        Engine.Wait(1.9f);
        Assert.Equal(3, Scene);
        // The title loads about 2 s after death. Both Dead and the game-over sound must fire only
        // once, and health and coins must be reset.
        Until(() => Scene == 1, 0.5f);
        Assert.Equal(1, hero.TriggerCount("Dead"));
        Assert.Equal(1, Heard("gameOverSFX"));
        Assert.Equal(100f, Manager.currentHealth);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins", -1));
    }

    [Fact]
    public void MenuKeyShowsAndHidesTheMenuAndEachButtonDoesItsPart()
    {
        string[] buttons = { "Menu", "MainMenuButton", "QuitButton", "SoundButton" };
        Level();
        Act("Menu", 1f);
        Assert.All(buttons, b => Assert.True(Engine.Find(b).activeSelf));
        Act("Menu", 1f);
        Assert.All(buttons, b => Assert.False(Engine.Find(b).activeSelf));
        Act("Menu", 1f);
        Click("SoundButton");
        Assert.False(Manager.soundEffect);
        // The save file is deleted first, so the quit button itself must write it again.
        File.Delete(PlayerPrefs.FileName);
        Click("QuitButton");
        Assert.True(Engine.quit && File.Exists(PlayerPrefs.FileName));
        Click("MainMenuButton");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void PauseStopsTimeButtonsAndAllInputButPause()
    {
        Level();
        Act("Menu", 1f);
        Act("Pause", 1f);
        Assert.True(Engine.Find("Pause").activeSelf && Engine.Find("Darken").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // While paused, clicks and every action but Pause are refused, and a time scale of 0 keeps
        // the enemy still.
        Assert.False(Engine.Click("SoundButton"));
        Assert.False(Engine.Send("Move", 1f, 0f));
        Vector3 red = Engine.Find("Red Enemy").transform.position;
        Engine.Wait(1f);
        Assert.Equal(red, Engine.Find("Red Enemy").transform.position);
        Act("Pause", 1f);
        Assert.False(Engine.Find("Pause").activeSelf || Engine.Find("Darken").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Click("SoundButton");
        Act("Move", 1f, 0f);
        Assert.Equal(5f, Velocity.x);
    }

    [Fact]
    public void MushroomSoundsWhileTouched()
    {
        Level();
        WalkTo(5f);
        Engine.Wait(0.5f);
        // While the hero stands on the mushroom at x 5, the bounce sound repeats, at least 30
        // times in half a second. Away from it at x 7, the count must stop.
        Assert.True(Heard("bounceMushroomsSFX") >= 30);
        WalkTo(7f);
        int heard = Heard("bounceMushroomsSFX");
        Engine.Wait(0.5f);
        Assert.Equal(heard, Heard("bounceMushroomsSFX"));
    }

    [Theory]
    [InlineData("Replay")]
    [InlineData("MainMenu")]
    public void WinScreenCountsAndItsButtonsResetAndLoadTheTitle(string button)
    {
        ExitLevel1();
        WalkTo(-4f);
        Act("Move", 1f, 0f);
        // From the level 2 start, walking right leads to the win screen. One more frame lets its
        // texts be filled in.
        Until(() => Scene == 5);
        Engine.Frame();
        Assert.Equal(1, Heard("gameWinSFX"));
        Assert.Equal("4 out of 21 coins collected", Engine.Find("CoinsText").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("0 out of 18 enemies defeated", Engine.Find("EnemiesText").GetComponent<TextMeshProUGUI>().text);
        Click(button);
        Assert.Equal(1, Scene);
        Assert.Equal(0, Manager.coins);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins", -1));
    }
}
