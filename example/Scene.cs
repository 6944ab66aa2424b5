/*
 * Builds the main scene in code and registers it, together with one nearly empty scene per arena,
 * with the SceneManager. Host.Load calls Register only when no scenes are registered yet. After
 * that, SceneManager runs Build each time "Main" loads. Build creates the camera, SDK and manager
 * objects, the fighter data and menu models, the locations and the MainManager, then hands the
 * screen prefabs made by the screen methods to MainManager. The static fields
 * locationsAreAlsoScenes and appType are read only inside Build, so Program sets them before the
 * scene loads. The Child, AddText, AddImage and AddButton helpers are shared with the battle half
 * of this class.
 */
using System;
using System.Reflection;
using GURLs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the Unity scene and its prefabs would hold: the managers, the camera, the
/// canvas and the seven screen prefabs. Missing art is a blank placeholder sprite or clip.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// Set before loading to make each arena a scene of its own (LocationsManager.locationsAreAlsoScenes).
    /// </summary>
    public static bool locationsAreAlsoScenes;

    /// <summary>
    /// Set before loading to start a flavour of the game other than the free one (MainManager.appType).
    /// </summary>
    public static AppType appType;

    /// <summary>
    /// These names serve three roles: the arena scene names, the location names, and the prefix of
    /// each location's model prefab. Location(index, ...) picks one of them by position.
    /// </summary>
    static readonly string[] locationNames = { "Dojo", "Castle", "Colosseum" };
    /// <summary>
    /// fighterNames, fighterIsFemale and fighterStats are parallel arrays indexed by fighter, so
    /// all three need the same length. Each row of fighterStats needs eight entries, because Build
    /// copies stats 0 to 7.
    /// </summary>
    static readonly string[] fighterNames = { "Ronin", "Valkyrie", "Knight", "Samurai", "Shieldmaiden", "Viking" };
    static readonly bool[] fighterIsFemale = { false, true, false, false, true, false };
    static readonly int[][] fighterStats =
    {
        new[] { 3, 2, 3, 1, 1, 2, 2, 1 },
        new[] { 2, 2, 2, 2, 1, 2, 3, 1 },
        new[] { 1, 4, 1, 1, 4, 3, 0, 1 },
        new[] { 2, 2, 2, 3, 1, 4, 3, 2 },
        new[] { 4, 3, 4, 1, 2, 2, 1, 4 },
        new[] { 2, 4, 2, 4, 2, 5, 2, 2 },
    };

    /// <summary>
    /// Registers the main scene (build index 0) and one scene per arena.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Main", Build);
        foreach (string name in locationNames)
        {
            // Each lambda captures its own copy of the foreach variable, so the scene registered
            // as "Castle" builds an object named "Castle Arena".
            SceneManager.Register(name, () => new GameObject(name + " Arena"));
        }
    }

    static void Build()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        // The camera gets its intro and follow behaviours here, both disabled; BattleManager
        // switches them on and off through Camera.main.
        SetupCamera(camera);

        GameObject sdk = new GameObject("SDK");
        sdk.AddComponent<GBNHZinit>();
        sdk.AddComponent<ShowHide>();

        GameObject managers = new GameObject("Managers");
        SoundManager sound = managers.AddComponent<SoundManager>();
        sound.musicMenu = Clip("MusicMenu", 60);
        sound.musicGame = Clip("MusicGame", 60);
        sound.miss = Clip("Miss", 0.5f);
        sound.heavyMale = Clip("HeavyMale", 0.5f);
        sound.heavyFemale = Clip("HeavyFemale", 0.5f);
        sound.deathMale = Clip("DeathMale", 1);
        sound.deathFemale = Clip("DeathFemale", 1);
        // ResourcesManager, StanceAnimationUtility and AiSetupSelector go on the same "Managers"
        // object as the SoundManager.
        AddBattleManagers(managers);

        FightersManager fighters = new GameObject("FightersManager").AddComponent<FightersManager>();
        // Index i means the same fighter in fightersBase, in menuFighters.modelPrefabs and in each
        // location's idEnemies.
        fighters.fightersBase = new Fighter[fighterNames.Length];
        // All six menu models share this one controller, which has only an Idle state;
        // BattleManager.SetupFighters swaps in the battle controller for the two fighters in a
        // fight.
        RuntimeAnimatorController menuController = new RuntimeAnimatorController();
        menuController.AddState("Idle", 1, next: null);
        MenuFighters menuFighters = new GameObject("MenuFighters").AddComponent<MenuFighters>();
        menuFighters.modelPrefabs = new GameObject[fighterNames.Length];
        for (int i = 0; i < fighterNames.Length; i++)
        {
            // Assigning into myStats relies on Fighter already holding an array of at least eight
            // entries.
            Fighter fighter = new Fighter { myName = fighterNames[i], isFemale = fighterIsFemale[i] };
            for (int stat = 0; stat < 8; stat++)
            {
                fighter.myStats[stat] = fighterStats[i][stat];
            }
            fighters.fightersBase[i] = fighter;

            GameObject model = GameObject.CreatePrefab(fighterNames[i]);
            model.AddComponent<Animator>().runtimeAnimatorController = menuController;
            // AddBattleParts gives each model the sword, trail, sparks and blood children that
            // BattleManager reaches through BattleEffects.
            AddBattleParts(model);
            menuFighters.modelPrefabs[i] = model;
        }

        LocationsManager locations = new GameObject("LocationsManager").AddComponent<LocationsManager>();
        // The flag is copied when the scene loads, so a later change to
        // Scene.locationsAreAlsoScenes takes effect only on the next load.
        locations.locationsAreAlsoScenes = locationsAreAlsoScenes;
        // For example, Location(1, true, 1, 2, 3) is "Castle" with its intro forbidden, and its
        // enemies are Valkyrie, Knight and Samurai.
        locations.locations = new[]
        {
            Location(0, false, 0, 1, 4),
            Location(1, true, 1, 2, 3),
            Location(2, false, 2, 3, 5),
        };

        BattleFighters battleFighters = new GameObject("BattleFighters").AddComponent<BattleFighters>();
        // PosAI stays at the origin. PosP1 sits two units along +z and is turned 180 degrees, so
        // the two marks face each other. A fighter on each mark would give SetupFighters a gap of
        // round(2 / 1) = 2 steps with the default stepDistance.
        battleFighters.posAI = Child(battleFighters.gameObject, "PosAI").transform;
        battleFighters.posP1 = Child(battleFighters.gameObject, "PosP1").transform;
        battleFighters.posP1.localPosition = new Vector3(0, 0, 2);
        battleFighters.posP1.localRotation = Quaternion.Euler(0, 180, 0);

        GameObject canvas = new GameObject("Canvas");
        // Host finds the first Canvas and lists only its active children, so only objects under
        // this canvas can be shown or clicked.
        canvas.AddComponent<Canvas>();

        MainManager main = new GameObject("MainManager").AddComponent<MainManager>();
        main.appType = appType;
        main.canvas = canvas.transform;
        main.mainCamera = camera.transform;
        // This blinker gets no call, so its functionToCall stays empty. The screens' own blinkers
        // each carry one call.
        main.interBlinker = Blinker(canvas, null).GetComponent<BlinkerScript>();
        main.needFighterForReward = true;
        // The array holds one entry per fighter and uses each index 0 to 5 exactly once.
        main.rewardingFightersByFirstChoise = new[] { 2, 3, 4, 5, 0, 1 };
        GameObject marks = new GameObject("CameraMarks");
        // Mark spreads the marks along x. The "Locations" mark, with x = 4, sits at (40, 1.5, -4)
        // and is turned (10, 120, 0).
        main.posMM = Mark(marks, "MM", 0);
        main.posFirstLaunch = Mark(marks, "FirstLaunch", 1);
        main.posSelectFighter_1 = Mark(marks, "SelectFighter1", 2);
        main.posSelectFighter_2 = Mark(marks, "SelectFighter2", 3);
        main.posLocations = Mark(marks, "Locations", 4);
        main.posDifficulty = Mark(marks, "Difficulty", 5);

        // Each screen method returns a prefab; the screens are not yet children of the canvas.
        main.screenMM = MainMenuScreen();
        main.screenFirst = FirstLaunchScreen();
        main.screenFighters = FighterSelectScreen();
        main.screenLocations = LocationsScreen();
        main.screenDifficulty = DifficultyScreen();
        main.screenBattleGUI = BattleScreen(BattleController());
        main.screenAfterFight = EndScreen();

        // The cheat buttons sit directly under the canvas, so Host.Click can press CheatMoney and
        // CheatReset from any screen.
        GameObject cheats = Child(canvas, "Cheats");
        AddButton(cheats, "CheatMoney", main.CheatMoney);
        AddButton(cheats, "CheatReset", main.CheatReset);
    }

    /// <summary>
    /// Each enemy number is a fighter index. A number outside 0 to 5 throws
    /// IndexOutOfRangeException. A repeated number just sets the same flag again.
    /// </summary>
    static LocationsManager.Location Location(int index, bool introIsForbidden, params int[] enemies)
    {
        LocationsManager.Location location = new LocationsManager.Location
        {
            name = locationNames[index],
            prefab = GameObject.CreatePrefab(locationNames[index] + " Model"),
            introIsForbidden = introIsForbidden,
            idEnemies = new bool[fighterNames.Length],
        };
        foreach (int enemy in enemies)
        {
            location.idEnemies[enemy] = true;
        }
        return location;
    }

    static Transform Mark(GameObject parent, string name, float x)
    {
        Transform mark = Child(parent, name).transform;
        // With x = 2 ("SelectFighter1"), the mark sits at (20, 1.5, -4) and is yawed 60 degrees.
        mark.localPosition = new Vector3(x * 10, 1.5f, -4);
        mark.localRotation = Quaternion.Euler(10, x * 30, 0);
        return mark;
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    /// <summary>
    /// An inactive fade whose persistent call, if any, is the screen's own.
    /// </summary>
    static GameObject Blinker(GameObject parent, UnityAction call)
    {
        // The blinker starts inactive because Child is passed false, so Host neither lists nor
        // clicks it until something activates it.
        GameObject blinker = Child(parent, "Blinker", false);
        BlinkerScript script = blinker.AddComponent<BlinkerScript>();
        script.fade = blinker.AddComponent<Image>();
        if (call != null)
        {
            script.functionToCall.AddPersistentListener(call);
        }
        return blinker;
    }

    static GameObject MainMenuScreen()
    {
        GameObject screen = GameObject.CreatePrefab("ScreenMainMenu");
        // Host.Load polls for a ScreenMainMenu object, so this component is what marks the menu as
        // shown.
        AddButton(screen, "Start", screen.AddComponent<ScreenMainMenu>().StartGame);

        GameObject images = Child(screen, "Images");
        MainSwitcher switcher = images.AddComponent<MainSwitcher>();
        // All three switchers share this one array, whose index 3 is also the default sprite. Only
        // Image1's switcher is kept as switcher.normal.
        Sprite[] pictures = { Blank("Picture1"), Blank("Picture2"), Blank("Picture3"), Blank("PictureDefault") };
        for (int i = 1; i <= 3; i++)
        {
            GameObject image = Child(images, "Image" + i);
            image.AddComponent<Image>();
            ImageSwitcher imageSwitcher = image.AddComponent<ImageSwitcher>();
            imageSwitcher.sprites = pictures;
            imageSwitcher.defaultSprite = pictures[3];
            // Each picture is also a Button, so "click Image2" runs that image's own switcher.
            image.AddComponent<Button>().onClick.AddPersistentListener(imageSwitcher.OnClick);
            if (i == 1)
            {
                switcher.normal = imageSwitcher;
            }
        }

        // Each chain adds the component and then a Button on the same child, which makes each of
        // these children print as [name] and clickable by name.
        Child(screen, "FakeReward").AddComponent<FakeRewardButton>().gameObject.AddComponent<Button>();
        Child(screen, "RewardCopy").AddComponent<CopyFakeRewardActive>().gameObject.AddComponent<Button>();
        Child(screen, "Crosspromo").AddComponent<FakeLANRIDORElementsStatusCopier>().gameObject.AddComponent<Button>();
        FakeLANRIDORElementsStatusCopier youtube = Child(screen, "Youtube").AddComponent<FakeLANRIDORElementsStatusCopier>();
        youtube.gameObject.AddComponent<Button>();
        // The element type is a private serialized field, set here as the Inspector would.
        FieldInfo type = typeof(FakeLANRIDORElementsStatusCopier).GetField("type", BindingFlags.NonPublic | BindingFlags.Instance);
        // Enum.ToObject turns 1 into a value of the field's own enum type, taken from FieldType,
        // so the enum is never named here. If GetField finds no such field, type is null and this
        // line throws.
        type.SetValue(youtube, Enum.ToObject(type.FieldType, 1));
        Child(screen, "Policy").AddComponent<FakePolicyButton>().gameObject.AddComponent<Button>();
        return screen;
    }

    static GameObject FirstLaunchScreen()
    {
        GameObject screen = GameObject.CreatePrefab("ScreenFirstLaunch");
        ScreenFirstLaunch first = screen.AddComponent<ScreenFirstLaunch>();
        // fighterName and fighterDescription are holder objects; their Text lives on the "Name"
        // and "Description" children.
        first.fighterName = Child(screen, "FighterName");
        AddText(first.fighterName, "Name");
        first.fighterDescription = Child(screen, "FighterDescription");
        AddText(first.fighterDescription, "Description");
        AddButton(screen, "Prev", first.PrevFighter);
        AddButton(screen, "Next", first.NextFighter);
        // The screen keeps the Accept button's GameObject, not the Button, so it can show or hide
        // the whole object.
        first.buttonAccept = AddButton(screen, "Accept", first.AcceptFighter).gameObject;
        first.blinker = Blinker(screen, first.ShowNewFighter);
        return screen;
    }

    static GameObject FighterSelectScreen()
    {
        GameObject screen = GameObject.CreatePrefab("ScreenFighterSelect");
        ScreenFighterSelect select = screen.AddComponent<ScreenFighterSelect>();
        select.money = AddText(screen, "Money");
        select.tabFighters = AddButton(screen, "TabFighters", select.OnTabFightersClick).gameObject.AddComponent<Image>();
        select.tabStats = AddButton(screen, "TabStats", select.OnTabStatsClick).gameObject.AddComponent<Image>();
        AddButton(screen, "Back", select.BackToMM);
        AddButton(screen, "Locations", select.ToSelectLocation);
        // The button passes the fixed argument 1 to GetReward; the locations screen's no-money
        // Reward button passes 2 to its own GetReward.
        AddButton(screen, "Reward", select.GetReward, 1);

        // The chained assignment stores the area on the screen and keeps a local for the children
        // below.
        GameObject area = select.areaFighters = Child(screen, "AreaFighters");
        select.txtFightersName1 = AddText(area, "Name");
        select.txtFightersDescription = AddText(area, "Description");
        AddButton(area, "Prev", select.PrevFighter);
        AddButton(area, "Next", select.NextFighter);
        select.fighterSelected = AddText(area, "Selected", "SELECTED").gameObject;
        select.btnSelectFighter = AddButton(area, "Select", select.SelectDisplayedFighter).gameObject;
        select.groupHireFighter = Child(area, "HireGroup");
        AddButton(select.groupHireFighter, "Hire", select.OnHireBtnPress);
        select.txtCostFighter = AddText(select.groupHireFighter, "Cost");
        select.btnRewardFighter = AddButton(area, "RewardFighter", select.OnRewardFighterVideo).gameObject;
        // The demo bars are passed null, so they get cells only. The stats tab's bars below also
        // get upgrade buttons and costs.
        select.demoStats = StatBars(area, null);

        select.areaStats = Child(screen, "AreaStats");
        select.txtFightersName2 = AddText(select.areaStats, "Name");
        select.customizableStats = StatBars(select.areaStats, select);

        // No reward call is passed, so this panel has only its close button. noMoneyText is filled
        // through the out parameter.
        select.noMoneyPanel = NoMoneyPanel(screen, out select.noMoneyText, null);
        return screen;
    }

    /// <summary>
    /// Eight bars of ten cells; with a screen, each bar also has its upgrade button and cost.
    /// </summary>
    static StatsView StatBars(GameObject parent, ScreenFighterSelect upgrades)
    {
        GameObject bars = Child(parent, "Stats");
        StatsView view = bars.AddComponent<StatsView>();
        view.filled = Blank("Filled");
        view.empty = Blank("Empty");
        // Eight bars match the eight stats each fighter is given in Build.
        view.statsArray = new OneStatView[8];
        for (int i = 0; i < 8; i++)
        {
            GameObject bar = Child(bars, "Stat" + i);
            OneStatView stat = view.statsArray[i] = bar.AddComponent<OneStatView>();
            stat.imgParent = Child(bar, "Cells").transform;
            // Host.Show prints each bar as one line of its ten cells' sprite names and skips these
            // images elsewhere, so cells aren't listed twice.
            for (int cell = 0; cell < 10; cell++)
            {
                AddImage(stat.imgParent.gameObject, "Cell" + cell);
            }
            if (upgrades != null)
            {
                // Bar i passes i, so "Upgrade3" calls UpgradeStat(3).
                stat.btnUpgrade = AddButton(bar, "Upgrade" + i, upgrades.UpgradeStat, i);
                stat.imgUpgradeCost = AddImage(bar, "UpgradeCost");
                AddText(stat.imgUpgradeCost.gameObject, "Cost" + i);
            }
        }
        return view;
    }

    static GameObject NoMoneyPanel(GameObject parent, out Text message, UnityAction<int> reward)
    {
        GameObject panel = Child(parent, "NoMoneyPanel", false);
        panel.AddComponent<IncCanvasSortOrderOnEnable>();
        message = AddText(panel, "Message");
        // Close calls SetActive(false) on the panel itself, so closing needs no code on the
        // screen.
        AddButton(panel, "NoMoneyClose", panel.SetActive, false);
        if (reward != null)
        {
            AddButton(panel, "Reward", reward, 2);
        }
        return panel;
    }

    static GameObject LocationsScreen()
    {
        GameObject screen = GameObject.CreatePrefab("ScreenLocations");
        ScreenLocations locations = screen.AddComponent<ScreenLocations>();
        locations.money = AddText(screen, "Money");
        locations.locationName = AddText(screen, "LocationName");
        locations.btnPrev = AddButton(screen, "Prev", locations.PrevLocation).gameObject;
        locations.btnNext = AddButton(screen, "Next", locations.NextLocation).gameObject;
        locations.btnFight = AddButton(screen, "Fight", locations.ToDifficulty).gameObject;
        // The price and Buy button live inside "Unavailable", so hiding that group hides both.
        locations.locationUnavailable = Child(screen, "Unavailable");
        locations.locationPrice = AddText(locations.locationUnavailable, "Price");
        AddButton(locations.locationUnavailable, "Buy", locations.BuyLocation);
        AddButton(screen, "Back", locations.BackToFighters);
        locations.blinker = Blinker(screen, locations.LocationChange);
        // Unlike the fighter screen's panel, this one gets a Reward button that calls
        // GetReward(2).
        locations.noMoneyPanel = NoMoneyPanel(screen, out locations.noMoneyText, locations.GetReward);
        return screen;
    }

    static GameObject DifficultyScreen()
    {
        GameObject screen = GameObject.CreatePrefab("ScreenDifficulty");
        ScreenDifficulty difficulty = screen.AddComponent<ScreenDifficulty>();
        difficulty.enemyLevel = AddText(screen, "EnemyLevel");
        GameObject group = Child(screen, "Levels");
        difficulty.groupDifficulty = group.transform;
        // Levels run from 1 to 5, not from 0; the tile "Difficulty3" holds thisDifficulty 3.
        for (int i = 1; i <= 5; i++)
        {
            GameObject tile = Child(group, "Difficulty" + i);
            DifficultyView view = tile.AddComponent<DifficultyView>();
            view.thisDifficulty = i;
            // The whole tile is the button, and its click goes to that tile's DifficultyView.
            tile.AddComponent<Button>().onClick.AddPersistentListener(view.OnClick);
            view.recommended = AddText(tile, "Recommended", "RECOMMENDED").gameObject;
            view.selected = AddText(tile, "Selected", "SELECTED").gameObject;
        }
        AddButton(screen, "Back", difficulty.BackToLocations);
        AddButton(screen, "Battle", difficulty.ToBattle);
        return screen;
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the child's local position and rotation as set, instead of keeping
        // its world placement. The object is deactivated after parenting, so with active false it
        // starts hidden and is left out of Host's lists.
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static Text AddText(GameObject parent, string name, string text = "")
    {
        Text t = Child(parent, name).AddComponent<Text>();
        // The default empty text still prints as "name: " in Host.Show.
        t.text = text;
        return t;
    }

    public static Image AddImage(GameObject parent, string name, Sprite sprite = null)
    {
        Image image = Child(parent, name).AddComponent<Image>();
        // With no sprite, Host.Show skips the image, apart from stat cells, which always print.
        image.sprite = sprite;
        return image;
    }

    public static Button AddButton(GameObject parent, string name, UnityAction call)
    {
        Button button = Child(parent, name).AddComponent<Button>();
        // The listener is persistent, as one set in the Inspector would be, and Host.Click fires
        // it through onClick.Invoke.
        button.onClick.AddPersistentListener(call);
        return button;
    }

    public static Button AddButton<T>(GameObject parent, string name, UnityAction<T> call, T argument)
    {
        Button button = Child(parent, name).AddComponent<Button>();
        // The argument is stored with the listener, so each press passes the same value.
        button.onClick.AddPersistentListener(call, argument);
        return button;
    }

    /// <summary>
    /// Each call makes a new sprite, so two Blank("Filled") are different objects that Host.Show
    /// prints alike.
    /// </summary>
    public static Sprite Blank(string name) => new Sprite(name);
}
