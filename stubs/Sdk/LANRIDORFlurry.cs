// Stand-in for the publisher SDK's analytics: each event is logged instead of sent.
using UnityEngine;

public class LANRIDORFlurry
{
    public static LANRIDORFlurry Instance { get; } = new LANRIDORFlurry();

    public void pSetEventStr(string eventName)
    {
        Debug.Log("[Analytics] " + eventName);
    }

    public void pSetEventKeyVal(string eventName, string value)
    {
        Debug.Log("[Analytics] " + eventName + ": " + value);
    }

    public void pSetEventNameKeyVal(string eventName, string key, string value)
    {
        Debug.Log("[Analytics] " + eventName + ": " + key + " = " + value);
    }
}
