using System;

/// <summary>
/// One row of the fighters_price sheet, matched to a fighter by name.
/// </summary>
[Serializable]
public class FightersPriceSetup
{
    public string name;
    public int price;
}
