// Stand-in for the publisher SDK's interstitial ads: shows no ad, only logs where one would show.
using UnityEngine;

public class GBNHZshow
{
    public static GBNHZshow Instance { get; } = new GBNHZshow();

    public bool gameSceneFlag;

    public void Show(string place)
    {
        Debug.Log("[Ad] interstitial at " + place);
    }

    public void SetGameSceneFlag(bool flag)
    {
        gameSceneFlag = flag;
    }
}
