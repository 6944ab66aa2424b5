/*
 * Fills its OneStatView rows for one fighter index. An owned fighter shows its own stat levels,
 * upgrade costs and affordability. An unowned one shows the fightersBase defaults and leaves the
 * cost text and affordability unchanged. Row i reads stat i, so statsArray order must match the
 * stat order.
 */
using UnityEngine;

public class StatsView : MonoBehaviour
{
    public Sprite filled;
    public Sprite empty;

    public OneStatView[] statsArray;

    public void DisplayStats(int idFighter)
    {
        if (FightersManager.Instance.ownedFighters[idFighter] != null)
        {
            var currentFighter = FightersManager.Instance.ownedFighters[idFighter];
            for (int i = 0; i < statsArray.Length; i++)
            {
                statsArray[i].SetStatView(currentFighter.myStats[i]);
                // Level 10 is the maximum and has no further cost; level 4, for example, shows
                // statCosts[i][4].
                if (currentFighter.myStats[i] < 10)
                {
                    statsArray[i].SetUpgradeCostText(FightersManager.Instance.statCosts[i][currentFighter.myStats[i]].ToString());
                }
                else
                {
                    statsArray[i].SetUpgradeCostText("MAX");
                }
                // Affordable only below the maximum and when the cost is no more than current
                // money. Short-circuiting skips the cost lookup at the maximum.
                statsArray[i].SetEnoughMoneyStatus(currentFighter.myStats[i] < 10 && FightersManager.Instance.statCosts[i][currentFighter.myStats[i]] <= MainManager.Instance.money);
            }
        }
        else
        {
            var defaultValues = FightersManager.Instance.fightersBase[idFighter];
            for (int i = 0; i < statsArray.Length; i++)
            {
                statsArray[i].SetStatView(defaultValues.myStats[i]);
            }
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
