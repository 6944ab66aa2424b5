using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ScreenFighterSelect : MonoBehaviour
{
    public Text money;
    public GameObject areaFighters;
    public GameObject areaStats;
    public Image tabFighters;
    public Image tabStats;
    public GameObject noMoneyPanel;
    public Text noMoneyText;

    readonly Color transparent = new Color32(170, 170, 170, 170);


    [Header("Fighters Area")]
    public GameObject fighterSelected;
    public GameObject btnSelectFighter;
    public GameObject groupHireFighter;
    public GameObject btnRewardFighter;
    public Text txtCostFighter;
    public Text txtFightersName1;
    public Text txtFightersDescription;
    public StatsView demoStats;

    [Header("Skills Area")]
    public Text txtFightersName2;
    public StatsView customizableStats;

    readonly string[] statNames = new string[] { "Endurance", "Health", "Regeneration", "Bleed", "Armor", "Weapon", "Crit Chance", "Breath Breaker" };

    bool isAdsVersion = false;

    void Awake()
    {
        //found first not null and assign it to selected
        if (FightersManager.Instance.selectedFighter == 0)
        {
            FightersManager.Instance.selectedFighter = FightersManager.Instance.ownedFighters.TakeWhile(f => !f).Count();
        }
        //set displayed to selected
        FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
        isAdsVersion = false;
#if UNITY_ADS || UNITY_REWARDVIDEO
        isAdsVersion = true;
#endif
    }

    void Start()
    {
        money.text = MainManager.Instance.money.ToString();
        areaFighters.SetActive(true);
        areaStats.SetActive(false);
        tabFighters.color = transparent;
        tabStats.color = Color.white;
        SelectDisplayedFighter();
        demoStats.DisplayStats(FightersManager.Instance.displayedFighter);
        txtFightersName1.text = FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].myName;
        txtFightersDescription.text = FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].myDescription;
    }

    string oldMoneyText;

    void Update()
    {
        //Один способ негибкий: Main Manager должен знать о всех возможных экранах,
        //которые поменяют деньги, чтобы обновиться вовремя.
        //Похоже это решение все-таки работает (никаких нюансов я не заметил при тестах).
        oldMoneyText = money.text;
        money.text = MainManager.Instance.money.ToString();
        if (oldMoneyText != money.text)
        {
            if (areaFighters.activeSelf)
            {
                demoStats.DisplayStats(FightersManager.Instance.displayedFighter);
            }
            else
            {
                customizableStats.DisplayStats(FightersManager.Instance.displayedFighter);
            }
        }
    }

    public void OnTabFightersClick()
    {
        FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
        MainManager.Instance.CamMoveToSelectFighter1();
        Start();
    }

    public void OnTabStatsClick()
    {
        FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
        MainManager.Instance.CamMoveToSelectFighter2();
        areaFighters.SetActive(false);
        areaStats.SetActive(true);
        tabFighters.color = Color.white;
        tabStats.color = transparent;
        customizableStats.DisplayStats(FightersManager.Instance.displayedFighter);
        txtFightersName2.text = FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].myName;
    }

    void DisplayFighter()
    {
        txtFightersName1.text = FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].myName + "";
        txtFightersDescription.text = FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].myDescription + "";
        demoStats.DisplayStats(FightersManager.Instance.displayedFighter);

        fighterSelected.SetActive(FightersManager.Instance.displayedFighter == FightersManager.Instance.selectedFighter);

        btnSelectFighter.SetActive(FightersManager.Instance.displayedFighter != FightersManager.Instance.selectedFighter &&
            FightersManager.Instance.ownedFighters[FightersManager.Instance.displayedFighter] != null);

        bool isNotOwnedNotSelected = FightersManager.Instance.displayedFighter != FightersManager.Instance.selectedFighter &&
               FightersManager.Instance.ownedFighters[FightersManager.Instance.displayedFighter] == null;

        if (MainManager.Instance.needFighterForReward)
        {
            int fighterIndexForReward = MainManager.Instance.rewardingFightersByFirstChoise[MainManager.Instance.firstChoise];
            btnRewardFighter.SetActive(isNotOwnedNotSelected && isAdsVersion && fighterIndexForReward == FightersManager.Instance.displayedFighter);
        }

        groupHireFighter.SetActive(isNotOwnedNotSelected && !btnRewardFighter.activeSelf);

        txtCostFighter.text = FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].price.ToString();
    }

    public void PrevFighter()
    {
        int prev = FightersManager.Instance.displayedFighter - 1;

        FightersManager.Instance.displayedFighter = prev < 0 ? FightersManager.Instance.fightersBase.Length - 1 : prev;
        DisplayFighter();
    }

    public void NextFighter()
    {
        int next = FightersManager.Instance.displayedFighter + 1;

        FightersManager.Instance.displayedFighter = next >= FightersManager.Instance.fightersBase.Length ? 0 : next;
        DisplayFighter();
    }

    public void SelectDisplayedFighter()
    {
        FightersManager.Instance.selectedFighter = FightersManager.Instance.displayedFighter;

        fighterSelected.SetActive(true);
        btnSelectFighter.SetActive(false);
        groupHireFighter.SetActive(false);
        btnRewardFighter.SetActive(false);
    }

    public void OnHireBtnPress()
    {
        if (MainManager.Instance.money < FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].price)
        {
            OpenNoMoneyPanel(true, "You don't have enough money to buy this item");
            return;
        }

        LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].myName);
        GBNHZshow.Instance.Show("buyitem");
        MainManager.Instance.money -= FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].price;

        FightersManager.Instance.OwnFighter(FightersManager.Instance.displayedFighter);
        SelectDisplayedFighter();
    }

    public void OnRewardFighterVideo()
    {
        if (!MainManager.Instance.needFighterForReward)
        {
            Debug.LogError("Set MainManager properly to implement this feature!");
            return;
        }

        int fighterIndexForReward = MainManager.Instance.rewardingFightersByFirstChoise[MainManager.Instance.firstChoise];

        LANRIDORFlurry.Instance.pSetEventStr("Reward Fighter Earned");

        FightersManager.Instance.OwnFighter(fighterIndexForReward);
        FightersManager.Instance.displayedFighter = fighterIndexForReward;
        DisplayFighter();
    }

    public void UpgradeStat(int index)
    {
        if (!customizableStats.statsArray[index].enoughMoney)
        {
            OpenNoMoneyPanel(true, "You don't have enough money");
            return;
        }

        GBNHZshow.Instance.Show("upgrade");
        Fighter f = FightersManager.Instance.ownedFighters[FightersManager.Instance.selectedFighter];
        MainManager.Instance.money -= FightersManager.Instance.statCosts[index][f.myStats[index]];
        f.myStats[index]++;
        LANRIDORFlurry.Instance.pSetEventNameKeyVal("Upgrade", statNames[index], f.myStats[index].ToString());
        PlayerPrefs.SetInt("Fighter_" + FightersManager.Instance.selectedFighter + "_stats", (int)f.myStats);
    }

    public void BackToMM()
    {
        GBNHZshow.Instance.SetGameSceneFlag(false);
        MainManager.Instance.GoToScreen(MainManager.Instance.screenMM);
    }

    public void ToSelectLocation()
    {
        LANRIDORFlurry.Instance.pSetEventKeyVal("Player Selected", FightersManager.Instance.fightersBase[FightersManager.Instance.selectedFighter].myName);
        MainManager.Instance.GoToScreen(MainManager.Instance.screenLocations);
    }

    public void OpenNoMoneyPanel(bool open, string message = "")
    {
        noMoneyPanel.SetActive(open);
        if (open)
        {
            noMoneyText.text = message;
        }
    }

    public void GetReward(int type)
    {
        MainManager.Instance.OnShowReward(type);
    }
}
