using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game from its start, as the README's start command runs it, with a fresh saved
/// progress file: tests type the same commands a player does.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
    public Session Session;

    /// <summary>Starts the game; save, when given, writes saved progress first, as an earlier run would.</summary>
    public Play(int seed = 1, Action save = null)
    {
        if (save != null)
        {
            PlayerPrefs.FilePath = PrefsPath;
            save();
            PlayerPrefs.Save();
        }
        Session = new Session(PrefsPath, seed);
    }

    /// <summary>Starts the program again on the same saved progress.</summary>
    public void Restart(int seed = 1)
    {
        Session = new Session(PrefsPath, seed);
    }

    public Play Do(params string[] commands)
    {
        foreach (string command in commands) Session.Execute(command);
        return this;
    }

    public string Screen { get { return Session.Screen(); } }

    public bool Logged(string line) { return Session.Log.Contains(line); }

    public T Find<T>(string path) where T : Component { return Session.Find(path).GetComponent<T>(); }

    public string Text(string path) { return Find<tk2dTextMesh>(path).text; }

    public bool Shows(string path)
    {
        try { Session.Find(path); return true; }
        catch (ArgumentException) { return false; }
    }

    public void Dispose()
    {
        if (File.Exists(PrefsPath)) File.Delete(PrefsPath);
    }
}
