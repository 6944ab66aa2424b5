using System;

/// <summary>
/// One row of the stats_price sheet: the upgrade prices of one stat, by current level (0 to 9).
/// </summary>
[Serializable]
public class StatsPriceSetup
{
    public string name;
    public int[] price;
}
