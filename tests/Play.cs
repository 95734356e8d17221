using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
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

    /// <summary>A saved game whose knight owns and wears the best weapon and shield.</summary>
    public static readonly Action Armed = () =>
    {
        PlayerPrefs.SetString("PurchasedEquipment", "SwordWooden;BucklerWooden;MaceAxeSilver;KiteShieldSilver;");
        PlayerPrefs.SetInt("WeaponType", (int)EquipmentType.MaceAxe);
        PlayerPrefs.SetInt("WeaponLevel", (int)EquipmentLevel.Silver);
        PlayerPrefs.SetInt("ShieldType", (int)EquipmentType.KiteShield);
        PlayerPrefs.SetInt("ShieldLevel", (int)EquipmentLevel.Silver);
    };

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

/// <summary>What a player does in a level: walk somewhere, turn to something, fight what comes.</summary>
public static class Fighting
{
    public static KnightController Knight { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<KnightController>(); } }

    public static Enemy NearestEnemy()
    {
        return GameObject.FindGameObjectsWithTag("Enemy").Select(g => g.GetComponent<Enemy>()).Where(e => e.IsAlive())
            .OrderBy(e => (e.transform.position - Knight.transform.position).magnitude).FirstOrDefault();
    }

    public static float Distance(Component c) { return Flat(c.transform.position - Knight.transform.position).magnitude; }

    private static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

    private static string Axes(Vector3 direction)
    {
        Vector3 d = Flat(direction).normalized;
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Horizontal {0:0.###} Vertical {1:0.###}", d.x, d.z);
    }

    public static void WalkTo(this Play play, Vector3 target, float within, Func<bool> until = null)
    {
        for (int i = 0; i < 300 && Flat(target - Knight.transform.position).magnitude > within && (until == null || !until()); i++)
        {
            string[] axes = Axes(target - Knight.transform.position).Split(' ');
            play.Do("hold " + axes[0] + " " + axes[1], "hold " + axes[2] + " " + axes[3], "wait 0.05");
        }
        play.Do("release Horizontal", "release Vertical");
    }

    /// <summary>Turns to the target with a tap of the keys, then swings at it.</summary>
    public static void Strike(this Play play, Component target)
    {
        play.Do("press " + Axes(target.transform.position - Knight.transform.position), "press Skill1");
    }

    /// <summary>Fights the zombies that come near until the condition holds, or the time is up.</summary>
    public static bool FightUntil(this Play play, Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.6f)
        {
            Enemy enemy = NearestEnemy();
            if (enemy != null && Distance(enemy) < 1.8f) play.Strike(enemy);
            else play.Do("wait 0.6");
        }
        return done();
    }
}

public static class Destroying
{
    public static bool FightUntilDestroyed(this Play play, DestroyableItem item, float seconds)
    {
        for (float t = 0; t < seconds && !item.IsDestroyed(); t += 1.2f)
        {
            Enemy enemy = Fighting.NearestEnemy();
            if (enemy != null && Fighting.Distance(enemy) < 1.5f) play.Strike(enemy);
            play.Strike(item);
        }
        return item.IsDestroyed();
    }
}
