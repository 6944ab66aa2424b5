/*
 * Walks the menus by clicks and checks what they show and store: the first launch browser, fighter
 * select with hiring, rewards and stat upgrades, locations with buying, difficulty choice and
 * enemy draw, back navigation, menu widgets and camera marks. Money comes from CheatMoney or
 * rewards, and the results are read from on-screen texts, manager fields and PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Transform enumerates its children, so this counts the cells under the stat's row whose
    /// sprite is the filled one; five filled cells mean level 5.
    /// </summary>
    static int FilledCells(StatsView view, int stat)
    {
        return view.statsArray[stat].imgParent.Cast<Transform>().Count(t => t.GetComponent<Image>().sprite == view.filled);
    }

    /// <summary>
    /// Sums the absolute differences on x, y and z and requires less than 0.01, so the camera must
    /// have finished moving.
    /// </summary>
    static void AssertAt(Transform mark)
    {
        Vector3 camera = Camera.main.transform.position;
        Assert.True(Mathf.Abs(camera.x - mark.position.x) + Mathf.Abs(camera.y - mark.position.y) + Mathf.Abs(camera.z - mark.position.z) < 0.01f, "camera is not at " + mark.name);
    }

    [Fact]
    public void FirstLaunchBrowsesWithWrapAroundIgnoresClicksMidFadeAndAcceptOwns()
    {
        Click("Start");
        // Prev from the first fighter wraps to the last, index 5, and the displayed location
        // changes with it.
        Click("Prev");
        Assert.Equal("Viking", TextOf("Name"));
        Assert.Equal(5, MenuFighters.Instance.currentFighter);
        Assert.Equal(2, LocationsManager.Instance.displayedLocation);
        Click("Next");
        Assert.Equal("Ronin", TextOf("Name"));

        ScreenFirstLaunch screen = Find<ScreenFirstLaunch>();
        screen.NextFighter();
        screen.NextFighter();
        screen.AcceptFighter();
        // Calls made during the fade after the first NextFighter are dropped: a second later the
        // first step's Valkyrie shows and fighter 1 is still not owned.
        Host.Wait(1);
        Assert.Equal("Valkyrie", TextOf("Name"));
        Assert.Null(FightersManager.Instance.ownedFighters[1]);

        Click("Accept");
        Assert.NotNull(FightersManager.Instance.ownedFighters[1]);
        // The accepted fighter's index is saved under FirstChoise.
        Assert.Equal(1, PlayerPrefs.GetInt("FirstChoise"));
        Assert.Equal("Valkyrie", TextOf("Name"));
        Assert.NotNull(Find<ScreenFighterSelect>());
    }

    [Fact]
    public void FighterSelectWrapsShowsStatsAndHiresOnlyWithEnoughMoney()
    {
        ToFighterSelect();
        ScreenFighterSelect screen = Find<ScreenFighterSelect>();
        Assert.Equal("SELECTED", TextOf("Selected"));
        Click("Prev");
        Assert.Equal("Viking", TextOf("Name"));
        Assert.Equal(5, FilledCells(screen.demoStats, 5));
        Assert.Equal("5000", TextOf("Cost"));

        Click("Hire");
        Assert.Equal("You don't have enough money to buy this item", TextOf("Message"));
        Assert.Null(FightersManager.Instance.ownedFighters[5]);
        Click("NoMoneyClose");
        Assert.Null(TextOf("Message"));

        Click("CheatMoney");
        Click("Hire");
        // One CheatMoney gives exactly the 5000 the hire costs, leaving 0; hiring also selects the
        // fighter.
        Assert.Equal(0, MainManager.Instance.money);
        Assert.Equal("0", TextOf("Money"));
        Assert.NotNull(FightersManager.Instance.ownedFighters[5]);
        Assert.Equal(5, FightersManager.Instance.selectedFighter);

        // Next from fighter 5 wraps back to fighter 0.
        Click("Next");
        Assert.Equal("Ronin", TextOf("Name"));
        Click("Select");
        Assert.Equal(0, FightersManager.Instance.selectedFighter);
    }

    [Fact]
    public void RewardsGiveTheRewardFighterAndRemoteMoney()
    {
        ToFighterSelect();
        Click("Next");
        Click("Next");
        // Fighter 2 has no price and is won only through the reward video.
        Assert.Null(TextOf("Cost"));
        Click("RewardFighter");
        Assert.NotNull(FightersManager.Instance.ownedFighters[2]);
        Assert.True(Shows("Select"));

        Click("Reward");
        Assert.Equal("300", TextOf("Money"));
        Assert.Contains("[Analytics] Reward Shop Earned", logs);

        MainManager.Instance.needFighterForReward = false;
        Find<ScreenFighterSelect>().OnRewardFighterVideo();
        // With needFighterForReward false, a fighter reward video only logs an error.
        Assert.Contains("ERROR Set MainManager properly to implement this feature!", logs);
    }

    [Fact]
    public void UpgradesCostFromTheSheetNeedMoneyAndStopAtMax()
    {
        ToFighterSelect();
        Click("TabStats");
        Assert.Equal("300", TextOf("Cost0"));
        Click("Upgrade0");
        Assert.Equal("You don't have enough money", TextOf("Message"));
        // Without money the upgrade is refused, and stat 0 stays at its starting level 3.
        Assert.Equal(3, FightersManager.Instance.ownedFighters[0].myStats[0]);
        Click("NoMoneyClose");

        Click("CheatMoney");
        Click("CheatMoney");
        Click("Upgrade0");
        // Two CheatMoney give 10000; the first upgrade costs 300, leaving 9700, and the next one
        // costs 400.
        Assert.Equal(9700, MainManager.Instance.money);
        Assert.Equal("400", TextOf("Cost0"));
        for (int level = 4; level < 10; level++)
        {
            Click("Upgrade0");
        }
        // The six upgrades from level 4 to 10 cost 5250 together.
        Assert.Equal(10000 - 300 - 5250, MainManager.Instance.money);
        Assert.Equal(10, FilledCells(Find<ScreenFighterSelect>().customizableStats, 0));
        Assert.Equal("MAX", TextOf("Cost0"));
        Assert.False(Shows("Upgrade0"));
        // The saved int converts back to Fighter.Stats, where stat 0 now reads 10.
        Assert.Equal(10, ((Fighter.Stats)PlayerPrefs.GetInt("Fighter_0_stats"))[0]);
    }

    [Fact]
    public void LocationsBrowseWithoutWrapAndBuyWithEnoughMoney()
    {
        ToFighterSelect();
        Click("Locations");
        Assert.Equal("Dojo", TextOf("LocationName"));
        // Locations do not wrap: Prev is hidden on the first one, and Next on the last.
        Assert.False(Shows("Prev"));
        Assert.True(Shows("Fight"));

        Click("Next");
        Assert.Equal("Castle", TextOf("LocationName"));
        Assert.Equal("1500", TextOf("Price"));
        Assert.False(Shows("Fight"));
        Assert.True(LocationsManager.Instance.locations[1].model.activeSelf);
        // Browsing to an unowned location does not select it; the selection stays at 0.
        Assert.Equal(0, LocationsManager.Instance.selectedLocation);

        Click("Buy");
        Assert.Equal("You don't have enough money to buy this location", TextOf("Message"));
        Click("Reward");
        Assert.Equal(500, MainManager.Instance.money);
        // An unknown reward id pays nothing and logs an error naming it.
        Find<ScreenLocations>().GetReward(7);
        Assert.Equal(500, MainManager.Instance.money);
        Assert.Contains(logs, l => l.StartsWith("ERROR") && l.Contains("reward7"));
        Click("NoMoneyClose");

        Click("CheatMoney");
        Click("Buy");
        // 500 from the reward plus 5000 from CheatMoney, less the 1500 price, leaves 4000.
        Assert.Equal(4000, MainManager.Instance.money);
        Assert.Equal(1, PlayerPrefs.GetInt("Location_1_owned"));
        Assert.True(Shows("Fight"));
        Assert.Equal(1, LocationsManager.Instance.selectedLocation);
        Click("Next");
        Assert.False(Shows("Next"));
    }

    [Fact]
    public void ArenasAsScenesFollowTheDisplayedLocation()
    {
        // The flag is set before reloading and cleared in finally, so later tests load the usual
        // way even if this one fails.
        Scene.locationsAreAlsoScenes = true;
        try
        {
            Host.Load();
            Assert.Equal("Dojo", SceneManager.GetActiveScene().name);
            ToFighterSelect();
            Click("Locations");
            Click("Next");
            Assert.Equal("Castle", SceneManager.GetActiveScene().name);
            // CheatReset returns to the main menu and the first arena scene.
            Click("CheatReset");
            Assert.True(Shows("Start"));
            Assert.Equal("Dojo", SceneManager.GetActiveScene().name);
        }
        finally
        {
            Scene.locationsAreAlsoScenes = false;
        }
    }

    [Fact]
    public void DifficultyDrawsAnEnemyAndStoresTheChosenLevel()
    {
        ToFighterSelect();
        Click("Locations");
        Click("Fight");
        // Only fighters 1 and 4 are accepted as the drawn enemy here.
        Assert.Contains(MenuFighters.Instance.currentFighter, new[] { 1, 4 });
        Assert.Equal("LEVEL 1", TextOf("EnemyLevel"));
        Click("Difficulty3");
        Assert.Equal("LEVEL 3", TextOf("EnemyLevel"));
        Click("Battle");
        Assert.Equal(3, MainManager.Instance.battleDifficulty);
        Assert.NotNull(BattleManager.Instance);
    }

    [Fact]
    public void SelectedDifficultyIsTheLowerOfUnlockedAndRecommendedAndTheEnemyNeverThePlayer()
    {
        PlayerPrefs.SetInt("MaxDifficulty", 2);
        ToFighterSelect();
        Fighter player = FightersManager.Instance.ownedFighters[0];
        for (int stat = 0; stat < 8; stat++)
        {
            // Raising all eight stats by 2 lifts the recommended level to 3, while the unlocked
            // MaxDifficulty 2 caps the selected one: min(2, 3) = 2.
            player.myStats[stat] += 2;
        }
        Click("Locations");
        Click("Fight");
        DifficultyView[] views = Find<ScreenDifficulty>().groupDifficulty.GetComponentsInChildren<DifficultyView>();
        Assert.Equal(new[] { 3 }, views.Where(v => v.recommended.activeSelf).Select(v => v.thisDifficulty));
        Assert.Equal(new[] { 2 }, views.Where(v => v.selected.activeSelf).Select(v => v.thisDifficulty));
        Assert.Equal("LEVEL 2", TextOf("EnemyLevel"));

        // Four fresh draws check that the enemy is never the player's fighter 0.
        for (int draw = 0; draw < 4; draw++)
        {
            Click("Back");
            Click("Fight");
            Assert.NotEqual(0, MenuFighters.Instance.currentFighter);
        }

        FightersManager.Instance.MakeEnemy(5);
        FightersManager.Instance.SetEnemyDifficulty(8);
        // For fighter 5 at difficulty 8, stat 5 reaches 10 and stat 0 reads 9.
        Assert.Equal(10, FightersManager.Instance.GetEnemyStats()[5]);
        Assert.Equal(9, FightersManager.Instance.GetEnemyStats()[0]);
    }

    [Fact]
    public void BackGoesFromDifficultyToLocationsToFightersToMainMenu()
    {
        ToFighterSelect();
        Click("Locations");
        Click("Fight");
        Click("Back");
        Assert.NotNull(Find<ScreenLocations>());
        Click("Back");
        Assert.NotNull(Find<ScreenFighterSelect>());
        Click("Back");
        Assert.True(Shows("Start"));
    }

    [Fact]
    public void MenuWidgetsSwitchImagesFollowTheSdkAndRaiseTheSortOrder()
    {
        Transform images = Find<MainSwitcher>().transform;
        Click("Image2");
        ImageSwitcher[] switchers = images.GetComponentsInChildren<ImageSwitcher>();
        // Only the second switcher changes its sprite; the others keep their default.
        Assert.NotEqual(switchers[1].defaultSprite, switchers[1].GetComponent<Image>().sprite);
        Assert.Equal(switchers[0].defaultSprite, switchers[0].GetComponent<Image>().sprite);
        Assert.Equal(switchers[2].defaultSprite, switchers[2].GetComponent<Image>().sprite);
        Assert.True(Shows("RewardCopy"));
        Assert.True(Shows("Crosspromo"));
        Assert.False(Shows("Youtube"));

        ToFighterSelect();
        int order = Find<Canvas>().sortingOrder;
        Click("Prev");
        Click("Hire");
        // The no-money message opened by Hire raises the canvas sorting order by one.
        Assert.Equal(order + 1, Find<Canvas>().sortingOrder);

        Host.Wait(4);
        Assert.NotEqual(0, MenuFighters.Instance.GetComponentsInChildren<Animator>()[0].GetFloat("LookDirection"));
    }

    [Fact]
    public void CameraJumpsOrGlidesToEachScreensMark()
    {
        AssertAt(MainManager.Instance.posMM);
        Click("Start");
        AssertAt(MainManager.Instance.posFirstLaunch);
        Click("Accept");
        // Accept and TabStats make the camera glide, so a second passes before checking; Start and
        // Locations move it at once.
        Host.Wait(1);
        AssertAt(MainManager.Instance.posSelectFighter_1);
        Click("TabStats");
        Host.Wait(1);
        AssertAt(MainManager.Instance.posSelectFighter_2);
        Click("Locations");
        AssertAt(MainManager.Instance.posLocations);
    }
}
