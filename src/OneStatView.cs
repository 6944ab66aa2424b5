/*
 * Draws one fighter stat as a bar of child Image cells, plus an optional upgrade button and cost
 * badge. StatsView feeds it the level, the cost text and whether the upgrade is affordable. Awake
 * takes the filled and empty sprites from a parent StatsView, so the view must sit under one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class OneStatView : MonoBehaviour
{
    public Transform imgParent;

    public Button btnUpgrade;
    public Image imgUpgradeCost;

    Image[] barCells;
    Sprite filled;
    Sprite empty;

    /// <summary>
    /// Semi-transparent white (alpha 105 of 255) marks empty cells, maxed stats and unaffordable
    /// upgrades.
    /// </summary>
    readonly Color transparent = new Color32(255, 255, 255, 105);

    public bool enoughMoney;
    const int fragments = 10;

    Text txtUpgradeCost;
    /// <summary>
    /// Whether the cost badge is visible defines whether upgrading is enabled. Setting it toggles
    /// the button and the badge together, but only when both are assigned.
    /// </summary>
    public bool upgradeEnabled
    {
        get
        {
            if (imgUpgradeCost == null)
            {
                return false;
            }
            return imgUpgradeCost.gameObject.activeSelf;
        }
        set
        {
            if (btnUpgrade != null && imgUpgradeCost != null)
            {
                btnUpgrade.gameObject.SetActive(value);
                imgUpgradeCost.gameObject.SetActive(value);
            }
        }
    }

    void Awake()
    {
        barCells = imgParent.Cast<Transform>().Select(t => t.GetComponent<Image>()).ToArray();
        filled = GetComponentInParent<StatsView>().filled;
        empty = GetComponentInParent<StatsView>().empty;

        if (imgUpgradeCost != null)
        {
            txtUpgradeCost = imgUpgradeCost.GetComponentInChildren<Text>();
        }
    }


    public void SetStatView(int amount)
    {
        for (int i = 0; i < barCells.Length; i++)
        {
            // Cells below amount are filled: an amount of 3 fills cells 0–2 and dims the rest.
            barCells[i].sprite = i < amount ? filled : empty;
            barCells[i].color = i < amount ? Color.white : transparent;
        }
        if (upgradeEnabled)
        {
            // At fragments (10) the stat is maxed, so the button hides and the badge dims.
            if (amount == fragments)
            {
                imgUpgradeCost.color = transparent;
                btnUpgrade.gameObject.SetActive(false);
            }
            else
            {
                imgUpgradeCost.color = Color.white;
                btnUpgrade.gameObject.SetActive(true);
            }
        }
    }

    public void SetUpgradeCostText(string value)
    {
        if (txtUpgradeCost != null)
        {
            txtUpgradeCost.text = value;
        }
    }

    public void SetEnoughMoneyStatus(bool isEnoughMoney)
    {
        if (imgUpgradeCost != null)
        {
            enoughMoney = isEnoughMoney;
            // StatsView calls this after SetStatView, so this colour replaces the one set there.
            imgUpgradeCost.color = isEnoughMoney ? Color.white : transparent;
        }
    }
}
