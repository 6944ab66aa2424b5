// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application, inspector attributes and file-backed PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Time
{
    internal static double m_Time, m_Unscaled;
    public static float deltaTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static float time => (float)m_Time;
    public static float unscaledTime => (float)m_Unscaled;
    public static float timeScale { get; set; } = 1;
    public static int frameCount { get; internal set; }
}

public enum LogType { Error, Assert, Warning, Log, Exception }

public static class Debug
{
    public static void Log(object message) => Emit(message, LogType.Log, "", "");
    public static void LogWarning(object message) => Emit(message, LogType.Warning, "WARNING: ", "");
    public static void LogError(object message) => Emit(message, LogType.Error, "ERROR: ", "");
    public static void LogException(Exception exception) => Emit(exception.GetType().Name + ": " + exception.Message, LogType.Exception, "EXCEPTION: ", exception.StackTrace);

    static void Emit(object message, LogType type, string mark, string stackTrace)
    {
        string text = message?.ToString() ?? "Null";
        Console.WriteLine(mark + text);
        Application.Raise(text, stackTrace ?? "", type);
    }
}

public static class Application
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    public static event LogCallback logMessageReceived;
    /// <summary>
    /// This value is only stored: Engine.Step always advances 1/60 s and never reads it. Unity
    /// paces its frames by targetFrameRate.
    /// </summary>
    public static int targetFrameRate { get; set; } = -1;
    internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class HeaderAttribute : Attribute
{
    public readonly string header;
    public HeaderAttribute(string header) { this.header = header; }
}

[AttributeUsage(AttributeTargets.Field)]
public class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }

/// <summary>Ints saved as "key=value" lines in $PLAYERPREFS_PATH (read at each access), else ~/.swordfight/playerprefs.txt.</summary>
public static class PlayerPrefs
{
    static string s_Path;
    static Dictionary<string, int> s_Values;

    static Dictionary<string, int> Values
    {
        get
        {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".swordfight", "playerprefs.txt");
            if (path == s_Path) return s_Values;
            s_Path = path;
            s_Values = new Dictionary<string, int>();
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                int i = line.LastIndexOf('=');
                if (i > 0 && int.TryParse(line.Substring(i + 1), out int v)) s_Values[line.Substring(0, i)] = v;
            }
            return s_Values;
        }
    }

    public static int GetInt(string key) => GetInt(key, 0);
    public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;
    public static bool HasKey(string key) => Values.ContainsKey(key);
    /// <summary>
    /// Each SetInt and DeleteAll rewrites the whole file at once, and only ints are kept. Unity
    /// also stores floats and strings and writes to disk on Save or at quit.
    /// </summary>
    public static void SetInt(string key, int value) { Values[key] = value; Save(); }
    public static void DeleteAll() { Values.Clear(); Save(); }

    public static void Save()
    {
        Dictionary<string, int> values = Values;
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_Path)));
        File.WriteAllLines(s_Path, values.Select(p => p.Key + "=" + p.Value));
    }
}
