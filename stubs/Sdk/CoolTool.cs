// Stand-in for the publisher SDK's cross-promotion and YouTube buttons: their on/off state comes
// from the remote values that GBNHZinit loads.
using System;

public static class CoolTool
{
    public static bool Crosspromo;
    public static bool Youtube;

    public static event Action<bool> OnResetCrosspromo;
    public static event Action<bool> OnResetYoutube;

    internal static void Reset(bool crosspromo, bool youtube)
    {
        Crosspromo = crosspromo;
        Youtube = youtube;
        OnResetCrosspromo?.Invoke(crosspromo);
        OnResetYoutube?.Invoke(youtube);
    }
}
