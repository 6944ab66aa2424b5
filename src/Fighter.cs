using System;

/// <summary>
/// One fighter: the base sheet in FightersManager.fightersBase, or an owned copy whose stats grow.
/// </summary>
[Serializable]
public class Fighter
{
    public string myName;
    public string myDescription;
    public Stats myStats;
    public int price;
    public bool isFemale;

    /// <summary>
    /// Levels 0–10 of the eight stats, in the order of ScreenFighterSelect.statNames, four bits each;
    /// the packed int is what is saved as Fighter_&lt;i&gt;_stats.
    /// </summary>
    [Serializable]
    public struct Stats
    {
        int packed;

        public int this[int index]
        {
            get { return (packed >> (index * 4)) & 0xF; }
            set { packed = (packed & ~(0xF << (index * 4))) | (value << (index * 4)); }
        }

        public static explicit operator int(Stats stats) => stats.packed;
        public static explicit operator Stats(int packed) => new Stats { packed = packed };
    }

    public Fighter Copy()
    {
        return (Fighter)MemberwiseClone();
    }

    // An empty slot of ownedFighters is null, so a fighter reads as true only when present.
    public static implicit operator bool(Fighter fighter) => !ReferenceEquals(fighter, null);
}
