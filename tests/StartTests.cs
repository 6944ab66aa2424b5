/*
 * xUnit tests that drive the game through GameTest helpers: Click presses a named UI element,
 * Shows, TextOf and Find inspect what is on screen, and Host.Load loads the game again. Each test
 * checks the values the managers hold after loading, where the Start button leads, the money
 * granted by app flavour and by cheats, and which saves survive a reload.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartAppliesTheSheetsAndShowsTheMainMenuWithMenuMusic()
    {
        Assert.True(Shows("Start"));
        Assert.Equal(100, MainManager.Instance.winBase);
        Assert.Equal(10, MainManager.Instance.loseForLevel);
        Assert.Equal(150, FightersManager.Instance.statCosts[7][1]);
        Assert.Equal(2000, FightersManager.Instance.fightersBase[2].price);
        Assert.StartsWith("Heavy armor", FightersManager.Instance.fightersBase[2].myDescription);
        Assert.Equal(1500, LocationsManager.Instance.locations[1].price);
        Assert.Equal(50, AiSetupSelector.Instance.setups[2].toDodgeInsteadOfBlock);
        // Both Fighter.Stats arguments are cast from 0, and with these the new round's player gets
        // 80 max health.
        ResourcesManager.Instance.NewRound((Fighter.Stats)0, (Fighter.Stats)0);
        Assert.Equal(80, ResourcesManager.Instance.player.maxHealth);
        Assert.True(SoundManager.Instance.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void StartOpensTheFirstLaunchOnceThenFighterSelect()
    {
        Click("Start");
        Assert.Equal("Ronin", TextOf("Name"));
        Assert.StartsWith("A masterless swordsman", TextOf("Description"));
        Assert.True(Shows("Accept"));

        // Setting the flag and owning fighter 0 before reloading makes Start skip the first-launch
        // screen.
        PlayerPrefs.SetInt("FirstFighterSelected", 1);
        FightersManager.Instance.OwnFighter(0);
        Host.Load();
        Click("Start");
        Assert.NotNull(Find<ScreenFighterSelect>());
        Assert.Null(Find<ScreenFirstLaunch>());
    }

    [Fact]
    public void AmazonMoneyIsGivenOnceOnlyInTheAmazonFlavour()
    {
        Click("Start");
        Assert.Equal(0, MainManager.Instance.money);

        // appType is static, so the finally block restores it to keep other tests from running in
        // the Amazon flavour.
        Scene.appType = AppType.Amazon_iOsFull;
        try
        {
            Host.Load();
            Click("Start");
            Host.Load();
            Click("Start");
            // Two reloads and two Starts leave 3000, not 6000, so the bonus is granted only once.
            Assert.Equal(3000, MainManager.Instance.money);
        }
        finally
        {
            Scene.appType = AppType.GooglePlay_iOsFree;
        }
    }

    [Fact]
    public void CheatsAddMoneyAndResetWipesSavesAndReloads()
    {
        Click("CheatMoney");
        Assert.Equal(5000, MainManager.Instance.money);
        MainManager before = MainManager.Instance;

        Click("CheatReset");
        // Unity's overloaded == is true for a destroyed object, so this checks that reset
        // destroyed the old MainManager, which Assert.Null would not detect.
        Assert.True(before == null);
        Assert.Equal(0, MainManager.Instance.money);
        Assert.Equal(0, PlayerPrefs.GetInt("Money"));
        Assert.True(Shows("Start"));
        // The destroyed menu's Youtube element no longer listens to the SDK; the reloaded one does.
        Delegate youtube = (Delegate)typeof(CoolTool).GetField("OnResetYoutube", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Single(youtube.GetInvocationList());
    }

    [Fact]
    public void SavesAreKeptAcrossARestart()
    {
        Click("CheatMoney");
        Click("Start");
        Click("Next");
        Click("Accept");
        Click("TabStats");
        Click("Upgrade3");
        Click("Locations");
        Click("Next");
        Click("Buy");
        PlayerPrefs.SetInt("MaxDifficulty", 3);
        PlayerPrefs.SetInt("NeedTutorial", 0);

        Host.Load();
        // 5000 from the cheat, minus 200 for the stat upgrade and 1500 for location 1, leaves
        // 3300.
        Assert.Equal(5000 - 200 - 1500, MainManager.Instance.money);
        Assert.Equal(3, FightersManager.Instance.ownedFighters[1].myStats[3]);
        // Next moved the first choice to fighter 1, so fighter 0 was never owned.
        Assert.Null(FightersManager.Instance.ownedFighters[0]);
        Assert.True(LocationsManager.Instance.ownedLocations[1]);
        Assert.Equal(1, MainManager.Instance.firstChoise);
        Assert.Equal(3, PlayerPrefs.GetInt("MaxDifficulty"));
        Assert.Equal(0, PlayerPrefs.GetInt("NeedTutorial", 1));
    }
}
