/*
 * Writes one fighter's name, stance and resources into four Text fields: stance in upper case,
 * health rounded up and stamina rounded down, so 0.2 health shows HP 1 and 4.9 stamina shows ST 4.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// One fighter's battle texts: name, stance, health and stamina.
/// </summary>
public class FighterGui : MonoBehaviour
{
    public Text nameText;
    public Text stanceText;
    public Text healthText;
    public Text staminaText;

    public void ShowName(string fighterName)
    {
        nameText.text = fighterName;
    }

    public void ShowStance(StanceType stance)
    {
        stanceText.text = stance.ToString().ToUpper();
    }

    public void ShowResources(ResourcesManager.Side side)
    {
        healthText.text = "HP " + Math.Ceiling(side.health) + "/" + Math.Ceiling(side.maxHealth);
        staminaText.text = "ST " + Math.Floor(side.stamina) + "/" + Math.Floor(side.maxStamina);
    }
}
