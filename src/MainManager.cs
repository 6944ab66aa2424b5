/*
 * Drives the flow from menu to battle. It loads balance tables when GBNHZinit reports a load,
 * keeps the player's money in PlayerPrefs, moves the main camera between fixed poses, and swaps
 * the single UI screen held in currentScreen. Public GoToScreen and GoToProcess do not switch
 * anything themselves. Each puts one private transition method on interBlinker.functionToCall and
 * activates the blinker; that method then destroys the old screen, creates the new one and sets
 * camera, music and fighters. The ids stored in idFighterP1 and idFighterAI during the menu steps
 * are reused by every fight, replay and next-round transition, so the order of the menu steps
 * matters.
 */
using GURLs;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainManager : MonoBehaviour
{
    private static MainManager _instance;

    /// <summary>
    /// Set by GoToProcess and by PauseManager through the property; GetPostfix reads it to pick a
    /// suffix.
    /// </summary>
    private GameProcess currentProcess;
    public GameProcess CurrentProcess
    {
        get
        {
            return this.currentProcess;
        }
        set
        {
            this.currentProcess = value;
        }
    }

    [Header("UI")]
    public Transform canvas;

    public GameObject screenMM;
    public GameObject screenFirst;
    public GameObject screenFighters;
    public GameObject screenLocations;
    public GameObject screenDifficulty;
    public GameObject screenBattleGUI;
    public GameObject screenAfterFight;

    /// <summary>
    /// The one screen instance under canvas; every transition destroys it before creating the next,
    /// so only one screen exists at a time.
    /// </summary>
    public GameObject currentScreen;
    public BlinkerScript interBlinker;

    [Header("Camera")]
    public Transform mainCamera;

    public Transform posMM;
    public Transform posFirstLaunch;
    public Transform posSelectFighter_1;
    public Transform posSelectFighter_2;
    public Transform posLocations;
    public Transform posDifficulty;

    [Header("Reward Fighters")]
    public bool needFighterForReward;
    public int[] rewardingFightersByFirstChoise;
    [HideInInspector]
    public int firstChoise;

    /// <summary>
    /// Camera blend state read by Update; only CamLerpToTransform starts a blend, and
    /// CamMoveToTransform cancels it.
    /// </summary>
    private bool isLerping;
    private Vector3 lerpStartPos;
    private Quaternion lerpStartRot;
    private Transform lerpTarget;
    private float lerpProgress;

    /// <summary>
    /// Indices into FightersManager.fightersBase and MenuFighters.modelPrefabs, captured in
    /// ToSelectLocation and ToFight and reused for replays and later rounds.
    /// </summary>
    int idFighterP1;
    int idFighterAI;

    [Header("Online Money Setup")]
    public int winBase;
    public int winForLevel;
    public int loseBase;
    public int loseForLevel;
    public int amazonMoney;
    public AppType appType;

    [Header("Game Values")]

    public int battleDifficulty;
    public int currentRound;
    public bool playerWonBattle;

    /// <summary>
    /// Finds the scene's MainManager on first use and caches it; while none exists, the search
    /// repeats on each call and null is returned.
    /// </summary>
    public static MainManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MainManager>();
            }
            return _instance;
        }
    }

    int _money;
    /// <summary>
    /// Every assignment writes through to the Money pref, so each increment made elsewhere in this
    /// class is saved at once.
    /// </summary>
    public int money
    {
        get
        {
            return _money;
        }
        set
        {
            _money = value;
            PlayerPrefs.SetInt("Money", _money);
        }
    }

    bool _shopStatus;

    /// <summary>
    /// Write-only; an event string goes to LANRIDORFlurry only when the value actually changes, so
    /// repeated writes of the same state send nothing. GoToScreen reads the backing field directly
    /// because there is no getter.
    /// </summary>
    public bool shopStatus
    {
        set
        {
            if (value != _shopStatus)
            {
                _shopStatus = value;
                LANRIDORFlurry.Instance.pSetEventStr(value ? "Shop" : "Close Shop");
            }
        }
    }

    /// <summary>
    /// Registers ParseData before Start runs, so the balance tables are read as soon as GBNHZinit
    /// fires its load callback.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 200;
        GBNHZinit.AddOnLoadListener(ParseData);
    }

    /// <summary>
    /// Reads each named sheet for the cloud balance id and hands it to the manager that owns that
    /// data; the listener removes itself at the end, so the tables are parsed once per
    /// registration.
    /// </summary>
    void ParseData(bool x)
    {
        string id = GBNHZinit.CloudBalanceId;
        Instance.ParseMoneySetup(LANRIDORCloud.ReadSheet<MoneySetup>(id, "money_setup"));
        ResourcesManager.Instance.ParseResourceSetup(LANRIDORCloud.ReadSheet<ResourceSetup>(id, "resource_setup"));
        FightersManager.Instance.ParseStatsPriceSetup(LANRIDORCloud.ReadSheet<StatsPriceSetup>(id, "stats_price"));
        LocationsManager.Instance.ParseLocationsPriceSetup(LANRIDORCloud.ReadSheet<LocationsPriceSetup>(id, "locations_price"));
        FightersManager.Instance.ParseFightersPriceSetup(LANRIDORCloud.ReadSheet<FightersPriceSetup>(id, "fighters_price"));
        FightersManager.Instance.ParseFightersDescriptionSetup(LANRIDORCloud.ReadSheet<FightersDescriptionSetup>(id, "fighters_desc"));

        AiSetupSelector.Instance.OverrideSetupsFromTable(LANRIDORCloud.ReadSheet<AiTableSetup>(id, "ai_setup"));
        GBNHZinit.RemoveOnLoadListener(ParseData);
    }

    /// <summary>
    /// Every key must be present in source: First throws if a name such as loseBase is missing, and
    /// the fields assigned after it keep their old values.
    /// </summary>
    public void ParseMoneySetup(MoneySetup[] source)
    {
        winBase = source.First(p => p.name == "winBase").value;
        winForLevel = source.First(p => p.name == "winForLevel").value;
        loseBase = source.First(p => p.name == "loseBase").value;
        loseForLevel = source.First(p => p.name == "loseForLevel").value;
        amazonMoney = source.First(p => p.name == "amazonMoney").value;
    }

    /// <summary>
    /// Going through the money setter also writes the loaded value back. The main menu screen is
    /// not created here but in OnLoad, once GBNHZinit reports loading.
    /// </summary>
    void Start()
    {
        money = PlayerPrefs.GetInt("Money", 0);
        firstChoise = PlayerPrefs.GetInt("FirstChoise");

        LocationsManager.Instance.selectedLocation = 0;
        LocationsManager.Instance.displayedLocation = 0;
        LocationsManager.Instance.SwitchToSelected();

        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu);
        CamMoveToMM();

        GBNHZinit.AddOnLoadListener(OnLoad);
    }

    /// <summary>
    /// Only OnLoad is removed here; ParseData removes itself after it runs.
    /// </summary>
    void OnDisable()
    {
        GBNHZinit.RemoveOnLoadListener(OnLoad);
    }

    void OnLoad(bool whatever)
    {
        currentScreen = Instantiate(screenMM, canvas, false);
    }

    /// <summary>
    /// Each frame moves the camera by the fraction lerpProgress of the distance still left to
    /// lerpTarget, with progress growing by deltaTime; at progress 0.5, for example, half of the
    /// remaining gap closes. Once progress passes 1 it is clamped, the last step lands exactly on
    /// the target, and blending stops.
    /// </summary>
    void Update()
    {
        if (isLerping)
        {
            lerpProgress += Time.deltaTime;
            if (lerpProgress > 1)
            {
                isLerping = false;
                lerpProgress = 1;
            }
            mainCamera.position = Vector3.Lerp(mainCamera.position, lerpTarget.position, lerpProgress);
            mainCamera.rotation = Quaternion.Lerp(mainCamera.rotation, lerpTarget.rotation, lerpProgress);
        }
    }

    /// <summary>
    /// Only the two fighter-select poses blend through Update; every other pose jumps at once.
    /// </summary>
    public void CamMoveToMM()
    {
        CamMoveToTransform(posMM);
    }

    public void CamMoveToFirstLaunch()
    {
        CamMoveToTransform(posFirstLaunch);
    }

    public void CamMoveToSelectFighter1()
    {
        CamLerpToTransform(posSelectFighter_1);
    }

    public void CamMoveToSelectFighter2()
    {
        CamLerpToTransform(posSelectFighter_2);
    }

    public void CamMoveToLocations()
    {
        CamMoveToTransform(posLocations);
    }

    public void CamMoveToDifficulty()
    {
        CamMoveToTransform(posDifficulty);
    }

    /// <summary>
    /// Cancels any running blend first, so Update does not pull the camera away from the pose it
    /// was just snapped to.
    /// </summary>
    void CamMoveToTransform(Transform target)
    {
        isLerping = false;
        mainCamera.position = target.position;
        mainCamera.rotation = target.rotation;
    }

    /// <summary>
    /// Both branches restart progress at 0 and retarget. Because Update blends from the camera's
    /// current pose, a blend interrupted midway carries on smoothly toward the new target.
    /// </summary>
    void CamLerpToTransform(Transform target)
    {
        if (isLerping)
        {
            lerpProgress = 0;
            lerpStartPos = lerpTarget.position;
            lerpStartRot = lerpTarget.rotation;
        }
        else
        {
            isLerping = true;
            lerpProgress = 0;
            lerpStartPos = mainCamera.position;
            lerpStartRot = mainCamera.rotation;
        }
        lerpTarget = target;
    }

    /// <summary>
    /// The FirstFighterSelected pref decides the path: once it is set, the first-launch screen is
    /// skipped and the normal fighter-select screen opens.
    /// </summary>
    void ToFirstSelect()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu);
        AmazonMoney();
        if (PlayerPrefs.GetInt("FirstFighterSelected", 0) == 1)
        {
            ToSelectFighter();
        }
        else
        {
            Destroy(currentScreen);
            currentScreen = Instantiate(screenFirst, canvas, false);
            CamMoveToFirstLaunch();
        }
    }

    void ToSelectFighter()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu);
        // Setting the flag here means any visit to fighter selection, including a return from
        // battle, marks the first choice as done.
        PlayerPrefs.SetInt("FirstFighterSelected", 1);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenFighters, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToSelectFighter1();
    }

    void BackToMM()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu);

        Destroy(currentScreen);
        currentScreen = Instantiate(screenMM, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToMM();
        MenuFighters.Instance.HideAll();
    }

    void ToSelectLocation()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu);

        Destroy(currentScreen);
        currentScreen = Instantiate(screenLocations, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToLocations();
        // The player's fighter is fixed at this step; later changes to selectedFighter do not
        // reach the fight unless this runs again.
        idFighterP1 = FightersManager.Instance.selectedFighter;

        MenuFighters.Instance.HideAll();
    }

    void ToSelectDifficulty()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu);

        Destroy(currentScreen);
        currentScreen = Instantiate(screenDifficulty, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToDifficulty();

        // The enemy is picked on entering difficulty selection, so it depends on the location
        // chosen before this step.
        MakeNewEnemy();
    }

    void ToFight()
    {
        SoundManager.Instance.StopSound(SoundManager.Instance.musicMenu);
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicGame);

        Destroy(currentScreen);
        currentScreen = Instantiate(screenBattleGUI, canvas, false);

        // The AI id is whatever MenuFighters is currently showing, so a fighter must be shown at
        // this point; with currentFighter at -1, the array lookups below fail.
        idFighterAI = MenuFighters.Instance.currentFighter;

        MenuFighters.Instance.HideAll();

        currentRound = 1;

        LANRIDORFlurry.Instance.pSetEventStr(
            "Start Fight " + 
            FightersManager.Instance.fightersBase[idFighterP1].myName + 
            " vs " + 
            FightersManager.Instance.fightersBase[idFighterAI].myName
        );

        LANRIDORFlurry.Instance.pSetEventStr("Start Level " + battleDifficulty.ToString());

        BattleFighters.Instance.CreatePlayer(MenuFighters.Instance.modelPrefabs[idFighterP1]);
        BattleFighters.Instance.CreateAI(MenuFighters.Instance.modelPrefabs[idFighterAI]);

        BattleManager.Instance.StartIntro(FightersManager.Instance.fightersBase[idFighterP1].myName,
            FightersManager.Instance.isFemale(idFighterP1),
            FightersManager.Instance.fightersBase[idFighterAI].myName,
            FightersManager.Instance.isFemale(idFighterAI));

        // Round resources start from the current player and enemy stats only after both fighters
        // exist.
        ResourcesManager.Instance.NewRound(FightersManager.Instance.GetPlayerStats(),
            FightersManager.Instance.GetEnemyStats());
    }

    /// <summary>
    /// Unity's Destroy takes effect only at the end of the frame, so recreation is deferred to the
    /// coroutine and the new fighters are not created while the old BattleP1 and BattleAI instances
    /// still exist.
    /// </summary>
    void ReplayFight()
    {
        if (BattleP1.Instance != null)
        {
            Destroy(BattleP1.Instance.gameObject);
        }

        if (BattleAI.Instance != null)
        {
            Destroy(BattleAI.Instance.gameObject);
        }

        // A replay can be requested from pause, where timeScale is 0; resetting it lets the new
        // fight run.
        Time.timeScale = 1;
        Camera.main.GetComponent<CameraIntro>().enabled = false;
        Destroy(currentScreen);
        SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);

        StartCoroutine(WaitOneFrameForReplay());
    }

    IEnumerator WaitOneFrameForReplay()
    {
        yield return new WaitForEndOfFrame();

        // PlaySound is used rather than PlaySoundIfNotPlaying because the game music was stopped
        // just before.
        SoundManager.Instance.PlaySound(SoundManager.Instance.musicGame);

        currentScreen = Instantiate(screenBattleGUI, canvas, false);

        currentRound = 1;

        BattleFighters.Instance.CreatePlayer(MenuFighters.Instance.modelPrefabs[idFighterP1]);
        BattleFighters.Instance.CreateAI(MenuFighters.Instance.modelPrefabs[idFighterAI]);

        BattleManager.Instance.StartIntro(FightersManager.Instance.fightersBase[idFighterP1].myName,
            FightersManager.Instance.isFemale(idFighterP1),
            FightersManager.Instance.fightersBase[idFighterAI].myName,
            FightersManager.Instance.isFemale(idFighterAI));

        ResourcesManager.Instance.NewRound(FightersManager.Instance.GetPlayerStats(), FightersManager.Instance.GetEnemyStats());
    }

    void FromGameToMenu()
    {
        if (BattleP1.Instance != null)
        {
            Destroy(BattleP1.Instance.gameObject);
        }

        if (BattleAI.Instance != null)
        {
            Destroy(BattleAI.Instance.gameObject);
        }

        SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);

        Time.timeScale = 1;
        Camera.main.GetComponent<CameraIntro>().enabled = false;

        ToSelectFighter();
    }

    /// <summary>
    /// DestroyImmediate removes the old fighters at once, so the new ones are created in the same
    /// frame without the wait ReplayFight needs; both instances must exist here. NoIntroStart skips
    /// the intro that only the first round shows.
    /// </summary>
    void ToNextRound()
    {
        DestroyImmediate(BattleP1.Instance.gameObject);
        DestroyImmediate(BattleAI.Instance.gameObject);

        currentRound++;

        SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);
        SoundManager.Instance.PlaySound(SoundManager.Instance.musicGame);

        BattleFighters.Instance.CreatePlayer(MenuFighters.Instance.modelPrefabs[idFighterP1]);
        BattleFighters.Instance.CreateAI(MenuFighters.Instance.modelPrefabs[idFighterAI]);

        BattleManager.Instance.NoIntroStart(FightersManager.Instance.fightersBase[idFighterP1].myName, 
            FightersManager.Instance.isFemale(idFighterP1), 
            FightersManager.Instance.fightersBase[idFighterAI].myName, 
            FightersManager.Instance.isFemale(idFighterAI));

        ResourcesManager.Instance.NewRound(FightersManager.Instance.GetPlayerStats(), 
            FightersManager.Instance.GetEnemyStats());
    }

    /// <summary>
    /// Nothing is recreated here, so the deferred Destroy needs no wait; the after-fight screen
    /// replaces the battle GUI.
    /// </summary>
    void ToEndBattle()
    {
        Destroy(BattleP1.Instance.gameObject);
        Destroy(BattleAI.Instance.gameObject);

        Destroy(currentScreen);
        currentScreen = Instantiate(screenAfterFight, canvas, false);
    }

    /// <summary>
    /// Only queues the transition: listeners from any earlier call are cleared, the method for the
    /// requested screen is added, and the blinker is activated. A screen matching none of the
    /// fields still activates the blinker, with no listener.
    /// </summary>
    public void GoToScreen(GameObject screen)
    {
        interBlinker.functionToCall.RemoveAllListeners();

        if (screen == screenMM)
        {
            shopStatus = false;
            interBlinker.functionToCall.AddListener(BackToMM);
        }
        else if (screen == screenFirst)
        {
            shopStatus = true;
            interBlinker.functionToCall.AddListener(ToFirstSelect);
        }
        else if (screen == screenFighters)
        {
            shopStatus = true;
            interBlinker.functionToCall.AddListener(ToSelectFighter);
        }
        else if (screen == screenLocations)
        {
            // Moving on to locations calls GBNHZshow with "shop" first, and only if the shop was
            // marked open by the previous screen.
            if (_shopStatus)
            {
                GBNHZshow.Instance.Show("shop");
            }
            shopStatus = false;
            interBlinker.functionToCall.AddListener(ToSelectLocation);
        }
        else if (screen == screenDifficulty)
        {
            shopStatus = false;
            interBlinker.functionToCall.AddListener(ToSelectDifficulty);
        }
        else if (screen == screenBattleGUI)
        {
            // Entering battle leaves shopStatus unchanged.
            interBlinker.functionToCall.AddListener(ToFight);
        }

        interBlinker.gameObject.SetActive(true);
    }

    /// <summary>
    /// Works like GoToScreen; Fight and Pause add no listener, but currentProcess is still updated.
    /// </summary>
    public void GoToProcess(GameProcess process)
    {
        interBlinker.functionToCall.RemoveAllListeners();

        switch (process)
        {
            case GameProcess.Replay:
                LANRIDORFlurry.Instance.pSetEventStr("Replay Level " + battleDifficulty.ToString());
                interBlinker.functionToCall.AddListener(ReplayFight);
                break;
            case GameProcess.GameToMenu:
                interBlinker.functionToCall.AddListener(FromGameToMenu);
                break;
            case GameProcess.NextRound:
                interBlinker.functionToCall.AddListener(ToNextRound);
                break;
            case GameProcess.EndBattle:
                interBlinker.functionToCall.AddListener(ToEndBattle);
                break;
        }

        currentProcess = process;
        interBlinker.gameObject.SetActive(true);
    }

    /// <summary>
    /// Collects the fighter ids whose idEnemies flag is set at the selected location, removes the
    /// player's own fighter, then orders by a random key and takes the first, giving a random pick.
    /// Example: flags [true, false, true] with selected fighter 2 leave {0}, so fighter 0 becomes
    /// the enemy. If no id remains, First throws.
    /// </summary>
    void MakeNewEnemy()
    {
        List<int> idsAllEnemies = new List<int>();
        for (int enemyId = 0; enemyId < LocationsManager.Instance.locations[LocationsManager.Instance.selectedLocation].idEnemies.Length; enemyId++)
        {
            if (LocationsManager.Instance.locations[LocationsManager.Instance.selectedLocation].idEnemies[enemyId])
            {
                idsAllEnemies.Add(enemyId);
            }
        }
        if (idsAllEnemies.Contains(FightersManager.Instance.selectedFighter))
        {
            idsAllEnemies.Remove(FightersManager.Instance.selectedFighter);
        }

        FightersManager.Instance.MakeEnemy(
            idsAllEnemies
            .OrderBy(random => UnityEngine.Random.Range(0f, 1f))
            .First()
        );
    }

    /// <summary>
    /// Wipes every saved pref, including money and unlock progress, and reloads the first scene in
    /// the build.
    /// </summary>
    public void CheatReset()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        SceneManager.LoadScene(0);
    }

    public void CheatMoney()
    {
        money = money + 5000;
    }

    public void AmazonMoney()
    {
        // The full Amazon flavour gives its money once.
        if (appType == AppType.Amazon_iOsFull && PlayerPrefs.GetInt("AmazonMoney", 0) == 0)
        {
            PlayerPrefs.SetInt("AmazonMoney", 1);
            money = money + amazonMoney;
        }
    }

    /// <summary>
    /// The reward is the outcome's base plus difficulty times its per-level amount; winBase 100,
    /// winForLevel 20 and difficulty 3 give 160. MaxDifficulty, default 1, rises by one only when
    /// the player wins at exactly the current maximum, so winning an easier level unlocks nothing.
    /// </summary>
    public int EndBattleMoney()
    {
        int reward = playerWonBattle ? winBase : loseBase;
        reward += playerWonBattle ? battleDifficulty * winForLevel : battleDifficulty * loseForLevel;

        if (playerWonBattle && battleDifficulty == PlayerPrefs.GetInt("MaxDifficulty", 1))
        {
            PlayerPrefs.SetInt("MaxDifficulty", 1 + battleDifficulty);
        }

        LANRIDORFlurry.Instance.pSetEventStr((playerWonBattle ? "Win" : "Lose") + "Level " + battleDifficulty.ToString());
        GBNHZshow.Instance.Show(playerWonBattle ? "win" : "lose");
        money = money + reward;
        return reward;
    }

    public void RewardMoney(int amount)
    {
        money = money + amount;
    }

    /// <summary>
    /// The amount comes from GBNHZinit.GetDelay under the key "reward" plus type and is truncated
    /// to int. Zero or negative values pay nothing and log an error; types 1 and 2 also send an
    /// event string, while other positive types only pay.
    /// </summary>
    public void OnShowReward(int type)
    {
        if (GBNHZinit.GetDelay("reward" + type) > 0)
        {
            money = money + (int)GBNHZinit.GetDelay("reward" + type);

            switch (type)
            {
                case 1:
                    LANRIDORFlurry.Instance.pSetEventStr("Reward Shop Earned");
                    break;
                case 2:
                    LANRIDORFlurry.Instance.pSetEventStr("Reward No Money Earned");
                    break;
            }
        }
        else
        {
            Debug.LogError("Либо в таблице нет реварда типа reward" + type + ", либо значение в подгрузочной таблице = 0");
        }
    }

    /// <summary>
    /// Maps the current process to a short suffix: end of battle splits on whether the player won,
    /// pause has its own, and every other process falls back to the menu suffix.
    /// </summary>
    internal static string GetPostfix()
    {
        switch (Instance.CurrentProcess)
        {
            case GameProcess.EndBattle:
                return Instance.playerWonBattle ? " WW" : " LW";
            case GameProcess.Pause:
                return " PW";
            default:
                return " MM";
        }
    }

    /// <summary>
    /// Fight and Pause are only recorded as state; GoToProcess attaches transitions for the first
    /// four.
    /// </summary>
    public enum GameProcess
    {
        Replay,
        GameToMenu,
        NextRound,
        EndBattle,
        Fight,
        Pause
    }
}
