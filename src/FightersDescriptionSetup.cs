using System;

/// <summary>
/// One row of the fighters_desc sheet, matched to a fighter by name.
/// </summary>
[Serializable]
public class FightersDescriptionSetup
{
    public string name;
    public string description;
}
