using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own saves file and a freshly loaded scene showing the main menu.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> logs = new List<string>();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "swordfight-" + Guid.NewGuid() + ".txt"));
        Application.logMessageReceived += OnLog;
        Host.Load();
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        logs.Add((type == LogType.Error ? "ERROR " : "") + condition);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    protected static void Click(string name)
    {
        Assert.True(Host.Click(name), "no active button " + name + " on\n" + Host.Show());
    }

    /// <summary>
    /// The text of the active Text of that name, or null when none shows.
    /// </summary>
    protected static string TextOf(string name)
    {
        return Host.Show().Split('\n').Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2).TrimEnd('\r')).FirstOrDefault();
    }

    protected static bool Shows(string button)
    {
        return Host.Show().Split('\n').Any(l => l.TrimEnd('\r') == "[" + button + "]");
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// From the main menu through the first launch (accepting fighter 0) to fighter select.
    /// </summary>
    protected static void ToFighterSelect()
    {
        Click("Start");
        Click("Accept");
    }
}
