/*
 * First-launch fighter picker with a two-step browse. PrevFighter and NextFighter only compute
 * newFighterIndex, wrapping around fightersBase, and activate blinker. ShowNewFighter then applies
 * that index to the displayed fighter, its location backdrop and both texts. While blinker is
 * active, Prev, Next and Accept ignore input. AcceptFighter owns and selects the shown fighter,
 * stores it as FirstChoise in PlayerPrefs and MainManager, and opens the fighters screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFirstLaunch : MonoBehaviour
{
    public GameObject fighterName;
    public GameObject fighterDescription;
    public GameObject buttonAccept;
    public GameObject blinker;

    Text txtName;
    Text txtDescription;

    int newFighterIndex;

    //иконки локаций для бойцов
    readonly int[] locationForFighter = new int[] { 0, 1, 2, 1, 0, 2 };

    void Start()
    {
        fighterName.SetActive(true);
        fighterDescription.SetActive(true);
        buttonAccept.SetActive(true);

        FightersManager.Instance.displayedFighter = 0;
        // Start always shows fighter 0 against location 0.
        LocationsManager.Instance.displayedLocation = locationForFighter[FightersManager.Instance.displayedFighter];
        LocationsManager.Instance.SwitchToDisplayed();

        // The Text references are cached once here, and ShowNewFighter uses them without fetching,
        // so Start must have run first.
        if (txtName == null)
        {
            txtName = fighterName.GetComponentInChildren<Text>();
        }
        if (txtDescription == null)
        {
            txtDescription = fighterDescription.GetComponentInChildren<Text>();
        }

        txtName.text = FightersManager.Instance.fightersBase[0].myName + "";
        txtDescription.text = FightersManager.Instance.fightersBase[0].myDescription + "";
    }

    public void ShowNewFighter()
    {
        FightersManager.Instance.displayedFighter = newFighterIndex;
        LocationsManager.Instance.displayedLocation = locationForFighter[FightersManager.Instance.displayedFighter];
        LocationsManager.Instance.SwitchToDisplayed();

        txtName.text = FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].myName + "";
        txtDescription.text = FightersManager.Instance.fightersBase[FightersManager.Instance.displayedFighter].myDescription + "";
    }

    public void PrevFighter()
    {
        if (blinker.activeSelf)
        {
            return;
        }
        // Example: from fighter 0 with N fighters, the index wraps to N - 1.
        newFighterIndex = FightersManager.Instance.displayedFighter - 1;
        if (newFighterIndex < 0)
        {
            newFighterIndex = FightersManager.Instance.fightersBase.Length - 1;
        }
        blinker.SetActive(true);
    }

    public void NextFighter()
    {
        if (blinker.activeSelf)
        {
            return;
        }
        newFighterIndex = FightersManager.Instance.displayedFighter + 1;
        if (newFighterIndex >= FightersManager.Instance.fightersBase.Length)
        {
            newFighterIndex = 0;
        }
        blinker.SetActive(true);
    }

    public void AcceptFighter()
    {
        if (blinker.activeSelf)
        {
            return;
        }
        int i = FightersManager.Instance.displayedFighter;
        FightersManager.Instance.selectedFighter = i;
        FightersManager.Instance.OwnFighter(i);
        PlayerPrefs.SetInt("FirstChoise", i);
        // Written to disk right away, so the first choice persists even before any later save.
        PlayerPrefs.Save();
        MainManager.Instance.firstChoise = i;
        MainManager.Instance.GoToScreen(MainManager.Instance.screenFighters);
    }
}
