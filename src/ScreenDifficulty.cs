/*
 * Difficulty picker screen. On enable it preselects the lower of the stored MaxDifficulty (default
 * 1) and FightersManager's recommended level, marks the recommended tile and shows the choice as
 * LEVEL text. ChooseDifficulty moves the selection, and ToBattle hands it to FightersManager and
 * opens the battle screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenDifficulty : MonoBehaviour
{
    private static ScreenDifficulty _instance;
    /// <summary>
    /// Lazy singleton found by a scene search on first access; it stays null if no instance exists.
    /// </summary>
    public static ScreenDifficulty Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScreenDifficulty>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Parent object for DifficultyView tiles
    /// </summary>
    public Transform groupDifficulty;
    public Text enemyLevel;

    int selectedDifficulty;

    DifficultyView[] dvs;

    private void OnEnable()
    {
        var recommendedDifficulty = FightersManager.Instance.GetRecommendedEnemyDifficulty();
        // Example: stored max 3 and recommended 5 give 3; stored 5 and recommended 2 give 2.
        selectedDifficulty = Mathf.Min(PlayerPrefs.GetInt("MaxDifficulty", 1), recommendedDifficulty);
        dvs = groupDifficulty.GetComponentsInChildren<DifficultyView>();
        foreach (var dv in dvs)
        {
            dv.recommended.SetActive(dv.thisDifficulty == recommendedDifficulty);
            dv.SetSelected(dv.thisDifficulty == selectedDifficulty);
        }
        enemyLevel.text = "LEVEL " + selectedDifficulty;
    }

    /// <summary>
    /// Relies on dvs having been filled by OnEnable. A level that matches no tile leaves every tile
    /// unselected.
    /// </summary>
    public void ChooseDifficulty(int level)
    {
        selectedDifficulty = level;
        foreach (var dv in dvs)
        {
            dv.SetSelected(dv.thisDifficulty == selectedDifficulty);
        }
        enemyLevel.text = "LEVEL " + selectedDifficulty;
    }

    public void BackToLocations()
    {
        MainManager.Instance.GoToScreen(MainManager.Instance.screenLocations);
    }

    public void ToBattle()
    {
        GBNHZshow.Instance.SetGameSceneFlag(true);
        FightersManager.Instance.SetEnemyDifficulty(selectedDifficulty);
        MainManager.Instance.GoToScreen(MainManager.Instance.screenBattleGUI);
    }
}
