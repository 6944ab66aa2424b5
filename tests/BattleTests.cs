/*
 * Plays whole battles through the host's clicks and frame waits, then checks their outcome: the
 * intro and tutorial, stamina and health, stances with blocks and dodges, movement limits, round
 * results with rewards, and pausing. Helpers reach the fight from the main menu through the menu
 * buttons. ToQuietFight stops the AI, so a test can trigger each enemy action itself.
 */
using System;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    static BattleManager Battle => BattleManager.Instance;
    static ResourcesManager Res => ResourcesManager.Instance;

    /// <summary>
    /// Steps at most seconds × 60 frames (600 for the default 10 s) and stops early once the
    /// condition holds; the final assert evaluates the condition again, so a condition with side
    /// effects, such as a click, runs once more.
    /// </summary>
    static void WaitFor(Func<bool> condition, float seconds = 10)
    {
        for (int frame = 0; frame < seconds * 60 && !condition(); frame++) Host.Wait(1 / 60f);
        Assert.True(condition(), "waited " + seconds + " s in vain on\n" + Host.Show());
    }

    static void ToBattle(bool tutorial = false)
    {
        if (!tutorial) PlayerPrefs.SetInt("NeedTutorial", 0);
        ToFighterSelect();
        Click("Locations");
        Click("Fight");
        Click("Battle");
    }

    /// <summary>Fight started with the AI's algorithm stopped, both fighters in Idle.</summary>
    static void ToQuietFight()
    {
        ToBattle();
        WaitFor(() => Battle.fighting);
        // Break halts the AI's own decisions, so enemy actions come only from the test's direct
        // calls such as AiButtonPressAtkStandart.
        BattleAI.Instance.Break();
        Host.Wait(2);
    }

    static float Z(Component fighter) => fighter.transform.localPosition.z;
    static bool InState(Component fighter, string state) => fighter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    [Fact]
    public void IntroEquipsSwordsShowsTheTutorialOnceThenTheAiStarts()
    {
        ToBattle(tutorial: true);
        Assert.True(InState(BattleP1.Instance, "Intro") && InState(BattleAI.Instance, "Intro"));
        Assert.True(Camera.main.GetComponent<CameraIntro>().enabled);
        Assert.Equal("Ronin", TextOf("PlayerName"));
        Assert.Equal("NORMAL", TextOf("EnemyStance"));
        WaitFor(() => Battle.tutorial.activeSelf);
        // The tutorial freezes time until its three pages are clicked through, after which the
        // time scale is back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.True(BattleP1.Instance.effects.sword.activeSelf && BattleAI.Instance.effects.sword.activeSelf);
        Assert.False(Shows("Attack"));
        for (int i = 0; i < 3; i++) Click("Next");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Battle.fighting);
        Assert.Equal(BattleP1.Instance.transform, Camera.main.GetComponent<PlayerFollow>().player);
        Assert.False(Camera.main.GetComponent<CameraIntro>().enabled);

        Click("Pause");
        Click("Replay");
        Assert.True(InState(BattleP1.Instance, "Intro"));
        WaitFor(() => Battle.fighting);
        // Replay plays the intro again but does not bring the tutorial back.
        Assert.False(Battle.tutorial.activeSelf);
    }

    [Fact]
    public void ForbiddenIntroIsSkipped()
    {
        LocationsManager.Instance.locations[0].introIsForbidden = true;
        ToBattle();
        Assert.Contains("Intro skipped: forbidden at this location", logs);
        Assert.True(Battle.fighting && BattleP1.Instance.effects.sword.activeSelf);
        Assert.False(Camera.main.GetComponent<CameraIntro>().enabled);
    }

    [Fact]
    public void FightSpendsAndRegainsStaminaTakesHealthAndShowsStances()
    {
        ToBattle();
        WaitFor(() => Battle.fighting);
        // Up to 60 attacks, refilling the player's health each time so the AI cannot end the fight
        // first, until one lands.
        for (int i = 0; i < 60 && Res.enemy.health == Res.enemy.maxHealth; i++)
        {
            Res.player.health = Res.player.maxHealth;
            Click("Attack");
        }
        Assert.True(Res.enemy.health < Res.enemy.maxHealth);
        // The label rounds health up, so 42.3 HP reads as "HP 43/".
        Assert.StartsWith("HP " + Math.Ceiling(Res.enemy.health) + "/", TextOf("EnemyHealth"));
        float stamina = Res.player.stamina;
        Host.Wait(0.5f);
        Assert.True(Res.player.stamina > stamina || Res.player.stamina == Res.player.maxStamina);
        // The click sits inside the condition, so it is retried each frame until the stance change
        // is accepted.
        WaitFor(() => Host.Click("Upper") && BattleP1.Instance.currentStance == StanceType.Upper);
        Assert.Equal("UPPER", TextOf("PlayerStance"));
    }

    [Fact]
    public void BlocksBreakOnlyInTheSameStanceBothWays()
    {
        ToQuietFight();
        BattleAI ai = BattleAI.Instance;
        Click("Block");
        Assert.True(BattleP1.Instance.blockActive);
        ai.AiButtonPressAtkStandart();
        Host.Wait(1);
        // A standard attack into a block in the same stance breaks the block and costs no health,
        // with sparks on the player.
        Assert.False(BattleP1.Instance.blockActive);
        Assert.Equal(Res.player.maxHealth, Res.player.health);
        Assert.True(BattleP1.Instance.effects.sparks.isPlaying);

        Host.Wait(2);
        Click("Block");
        Click("Block");
        Click("Upper");
        Click("Block");
        ai.AiButtonPressAtkStandart();
        Host.Wait(1);
        // With the player's block now in Upper, the AI's attack is no longer in the same stance
        // and does damage.
        Assert.True(Res.player.health < Res.player.maxHealth);

        Host.Wait(2);
        Click("Normal");
        ai.AiButtonPressBlock();
        Host.Wait(1);
        Click("Attack");
        // The reverse case: the player's attack into the AI's block in the same Normal stance
        // leaves enemy health full and makes sparks on the AI.
        Assert.Equal(Res.enemy.maxHealth, Res.enemy.health);
        Assert.True(ai.effects.sparks.isPlaying);
    }

    [Fact]
    public void DodgeOpensOnlyWhileTheAiAttacksAndMakesItsStrikeMiss()
    {
        ToQuietFight();
        Assert.False(Shows("Dodge"));
        float z = Z(BattleP1.Instance);
        BattleAI.Instance.AiButtonPressAtkStandart();
        Battle.EnableDodge();
        Click("Dodge");
        Assert.Equal(Res.player.maxHealth, Res.player.health);
        // The dodge moves the player one unit along z, from z to z + 1, and the strike misses.
        Assert.Equal(z + 1, Z(BattleP1.Instance));
    }

    [Fact]
    public void NoAttackWithoutStamina()
    {
        ToQuietFight();
        Res.player.stamina = 0;
        Res.player.regen = 0;
        Click("Heavy");
        Assert.True(InState(BattleP1.Instance, "Idle"));
        Assert.Equal(Res.enemy.maxHealth, Res.enemy.health);
        Res.player.stamina = 100;
        Click("Attack");
        Assert.True(Res.enemy.health < Res.enemy.maxHealth);
    }

    [Fact]
    public void StepsStopAtTheArenaEndAndAtTheOtherFighter()
    {
        ToQuietFight();
        BattleAI ai = BattleAI.Instance;
        Assert.Equal(2, Z(BattleP1.Instance) - Z(ai));
        for (int i = 0; i < 4; i++)
        {
            // Both refills keep each of the four rounds from ending the fight or leaving the AI
            // without stamina to attack.
            Res.player.health = Res.player.maxHealth;
            Res.enemy.stamina = Res.enemy.maxStamina;
            ai.AiButtonPressAtkStandart();
            Host.Wait(2.5f);
        }
        // After four attacks the player has reached z 4 and the AI z 3, one unit behind it, where
        // stepping stops.
        Assert.Equal(4, Z(BattleP1.Instance));
        Assert.Equal(3, Z(ai));
        Assert.False(Battle.CanMove(1, 1) || Battle.CanMove(-1, 1) || Battle.CanMove(-1, -1));
    }

    [Fact]
    public void PassivePlayerLosesTwoRoundsAndGetsTheLoseReward()
    {
        ToBattle();
        WaitFor(() => MainManager.Instance.currentRound == 2, 120);
        Assert.True(Battle.enemyWins[0].IsWin() && !Battle.playerWins[0].IsWin());
        Assert.False(InState(BattleP1.Instance, "Intro"));
        int money = MainManager.Instance.money;
        WaitFor(() => Find<ScreenEndBattle>() != null, 120);
        Host.Wait(1);
        Assert.Equal("YOU LOSE!", TextOf("WinOrLose"));
        // Losing adds 30 in total, checked as 20 + 10, to the balance read before the end screen.
        Assert.Equal(money + 20 + 10, MainManager.Instance.money);
        Click("Menu");
        Assert.NotNull(Find<ScreenFighterSelect>());
    }

    [Fact]
    public void WinningTwoRoundsUnlocksTheNextLevelAndReplayRestarts()
    {
        ToBattle();
        WaitFor(() =>
        {
            // On each frame of fighting the enemy is left with one HP and the player with full
            // health and stamina, so the next attack wins the round; the null check skips frames
            // with no BattleManager.
            if (Battle != null && Battle.fighting)
            {
                Res.enemy.health = 1;
                Res.player.health = Res.player.maxHealth;
                Res.player.stamina = Res.player.maxStamina;
                Host.Click("Attack");
            }
            return Find<ScreenEndBattle>() != null;
        }, 60);
        Host.Wait(1);
        Assert.Equal("YOU WIN!", TextOf("WinOrLose"));
        Assert.Equal(2, PlayerPrefs.GetInt("MaxDifficulty", 1));
        Assert.Equal(150, MainManager.Instance.money);
        Click("Replay");
        Assert.Equal(1, MainManager.Instance.currentRound);
        Assert.False(Battle.playerWins[0].IsWin());
    }

    [Fact]
    public void PauseStopsTimeAndReplayAndMenuWorkFromIt()
    {
        ToBattle();
        WaitFor(() => Battle.fighting);
        Click("Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("[Ad] interstitial at pause", logs);
        float stamina = Res.player.stamina;
        Res.player.stamina = stamina - 5;
        Host.Wait(1);
        Assert.Equal(stamina - 5, Res.player.stamina);
        Click("Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shows("Resume"));

        Click("Pause");
        Click("Replay");
        Assert.Equal(1, Time.timeScale);
        Assert.True(InState(BattleP1.Instance, "Intro"));
        WaitFor(() => Battle.fighting);
        Click("Pause");
        Click("Menu");
        Assert.NotNull(Find<ScreenFighterSelect>());
        Assert.Null(BattleP1.Instance);
        Assert.False(Camera.main.GetComponent<PlayerFollow>().enabled);
    }
}
