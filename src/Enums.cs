/// <summary>
/// Стойка бойца
/// </summary>
public enum StanceType
{
    Normal,
    Lower,
    Upper,
    None
}

/// <summary>
/// Languages that could be used in game
/// </summary>
public enum Languages
{
    /// <summary>
    /// Each value's int is its position, so new codes go at the end.
    /// </summary>
    EN, RU, UR, AR, ZH, DE, DA, ES, FI, FR, ID, HE, HI, IT,
    JA, KO, MS, NL, FL, PL, PT, RO, SV, TH, TR, UK, VI
}

public enum AppType {
    GooglePlay_iOsFree, Amazon_iOsFull
}
