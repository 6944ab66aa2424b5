using System.Linq;
using UnityEngine;

public class FightersManager : MonoBehaviour
{
    private static FightersManager _instance;
    public static FightersManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FightersManager>();
            }
            return _instance;
        }
    }

    public Fighter[] fightersBase;

    /// <summary>
    /// Null where the fighter is not owned; an owned fighter is saved as its packed stats.
    /// </summary>
    [HideInInspector]
    public Fighter[] ownedFighters;
    /// <summary>
    /// statCosts[stat][level] is the price of the upgrade from that level.
    /// </summary>
    [HideInInspector]
    public int[][] statCosts;

    public int selectedFighter;

    int _displayedFighter;
    /// <summary>
    /// Setting it shows that fighter's model.
    /// </summary>
    public int displayedFighter
    {
        get
        {
            return _displayedFighter;
        }
        set
        {
            _displayedFighter = value;
            MenuFighters.Instance.ShowFighter(value);
        }
    }

    int enemyFighter;

    void Awake()
    {
        ownedFighters = new Fighter[fightersBase.Length];
        for (int i = 0; i < fightersBase.Length; i++)
        {
            if (PlayerPrefs.HasKey("Fighter_" + i + "_stats"))
            {
                ownedFighters[i] = fightersBase[i].Copy();
                ownedFighters[i].myStats = (Fighter.Stats)PlayerPrefs.GetInt("Fighter_" + i + "_stats");
            }
        }
    }

    public void OwnFighter(int index)
    {
        ownedFighters[index] = fightersBase[index].Copy();
        PlayerPrefs.SetInt("Fighter_" + index + "_stats", (int)ownedFighters[index].myStats);
        PlayerPrefs.Save();
    }

    public bool isFemale(int index)
    {
        return fightersBase[index].isFemale;
    }

    public void MakeEnemy(int index)
    {
        enemyFighter = index;
        MenuFighters.Instance.ShowFighter(index);
    }

    public void SetEnemyDifficulty(int level)
    {
        MainManager.Instance.battleDifficulty = level;
    }

    /// <summary>
    /// One level for every eight upgrades the player bought above its fighter's base stats.
    /// </summary>
    public int GetRecommendedEnemyDifficulty()
    {
        Fighter.Stats stats = GetPlayerStats();
        int upgrades = 0;
        for (int i = 0; i < 8; i++)
        {
            upgrades += stats[i] - fightersBase[selectedFighter].myStats[i];
        }
        return 1 + upgrades / 8;
    }

    public Fighter.Stats GetPlayerStats()
    {
        return ownedFighters[selectedFighter].myStats;
    }

    /// <summary>
    /// The enemy's base stats, each raised by the difficulty above 1 and capped at 10.
    /// </summary>
    public Fighter.Stats GetEnemyStats()
    {
        Fighter.Stats stats = fightersBase[enemyFighter].myStats;
        for (int i = 0; i < 8; i++)
        {
            stats[i] = Mathf.Min(10, stats[i] + MainManager.Instance.battleDifficulty - 1);
        }
        return stats;
    }

    public void ParseStatsPriceSetup(StatsPriceSetup[] source)
    {
        statCosts = source.Select(p => p.price).ToArray();
    }

    public void ParseFightersPriceSetup(FightersPriceSetup[] source)
    {
        foreach (Fighter fighter in fightersBase)
        {
            fighter.price = source.First(p => p.name == fighter.myName).price;
        }
    }

    public void ParseFightersDescriptionSetup(FightersDescriptionSetup[] source)
    {
        foreach (Fighter fighter in fightersBase)
        {
            fighter.myDescription = source.First(p => p.name == fighter.myName).description;
        }
    }
}
