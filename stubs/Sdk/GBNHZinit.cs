// Stand-in for the publisher SDK's start-up and remote config: on its first Start in a run it reads
// the remote values from the "remote_values" sheet and calls the load listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GBNHZinit : MonoBehaviour
{
    [Serializable]
    public class RemoteValue
    {
        public string name;
        public float value;
    }

    public static string CloudBalanceId = "balance";

    static Dictionary<string, float> values;
    static readonly List<Action<bool>> listeners = new List<Action<bool>>();

    public static void AddOnLoadListener(Action<bool> listener)
    {
        if (values != null)
        {
            listener(true);
            return;
        }
        listeners.Add(listener);
    }

    public static void RemoveOnLoadListener(Action<bool> listener)
    {
        listeners.Remove(listener);
    }

    public static float GetDelay(string name)
    {
        return values != null && values.TryGetValue(name, out float value) ? value : 0;
    }

    void Start()
    {
        if (values != null) return;
        values = LANRIDORCloud.ReadSheet<RemoteValue>(CloudBalanceId, "remote_values").ToDictionary(p => p.name, p => p.value);
        CoolTool.Reset(GetDelay("crosspromo") > 0, GetDelay("youtube") > 0);
        foreach (Action<bool> listener in listeners.ToArray())
        {
            listener(true);
        }
    }
}
