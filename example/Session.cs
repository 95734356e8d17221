/*
 * Drives one headless game run by stepping the engine in fixed frames and turning text commands
 * into simulated clicks, keys, axes, taps and drags. The constructor resets the engine, registers
 * every scene, loads Menu and runs one frame. After each command Execute usually waits CommandTime
 * so that animations settle. TakeOutput then reports the new log lines, and Screen's text whenever
 * it changed. Log and the two printed markers are the state shared between Execute and TakeOutput.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// One run of the game: the engine's part (scenes registered, "Menu" loaded, frames run) and the
/// player's commands, with the log and the screen they lead to.
/// </summary>
public class Session
{
    /// <summary>
    /// Each engine step is one thirtieth of a second.
    /// </summary>
    public const float Frame = 1f / 30f;
    /// <summary>Game time a command takes, enough for a window to slide in or out.</summary>
    public const float CommandTime = 0.6f;

    /// <summary>
    /// Filled by Engine.Logged; printedLog is the count already returned by TakeOutput.
    /// </summary>
    public readonly List<string> Log = new List<string>();
    private int printedLog;
    private string printedScreen = string.Empty;
    private bool quitTyped;

    public Session(string prefsPath, int? seed = null)
    {
        Engine.Reset();
        // A fixed seed makes the random draws repeat from run to run.
        if (seed.HasValue) UnityEngine.Random.seed = seed.Value;
        // Set before Register and the Menu load, so anything read from prefs comes from this file.
        PlayerPrefs.FilePath = prefsPath;
        // Subscribed before any scene loads, so messages from loading Menu are captured too.
        Engine.Logged += Log.Add;
        AdDisplay.Subscribe();
        // Must come before any scene builds a knight, because it fills Prefabs.Equipment and
        // Prefabs.Materials.
        Prefabs.Register();
        Engine.RegisterScene("Menu", MenuScene.Build);
        // Level scenes are named after each level, and chapter scenes after each chapter's
        // uniqueId.
        foreach (Level level in GameConfig.Levels) Engine.RegisterScene(level.name, LevelScene.Build);
        foreach (Chapter chapter in GameConfig.Chapters) Engine.RegisterScene(chapter.uniqueId, ChapterScene.Build);
        Engine.LoadScene("Menu");
        Wait(Frame);
    }

    public bool Quit { get { return quitTyped || Engine.QuitRequested; } }

    public void Wait(float seconds)
    {
        // The 1e-4 margin absorbs float drift as t accumulates. CommandTime 0.6 runs 18 frames,
        // Wait(Frame) runs exactly one and Wait(0) runs none. The loop stops early once Quit turns
        // true.
        for (float t = 0; t < seconds - 1e-4f && !Quit; t += Frame) Engine.Step(Frame);
    }

    /// <summary>Runs one command line; see README for the list.</summary>
    public void Execute(string line)
    {
        // An empty line gives no p[0], and a missing argument indexes past the end. Both throw
        // IndexOutOfRangeException, which Program's loop prints as "? message".
        string[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (p[0])
        {
            case "click": Find(p[1]).GetComponent<tk2dUIItem>().SimulateClick(); break;
            case "scroll": Find(p[1]).GetComponent<tk2dUIScrollbar>().Scroll(Number(p[2])); break;
            case "toggle": Find(p[1]).GetComponent<tk2dUIToggleControl>().Toggle(); break;
            case "pick": Find(p[1]).GetComponent<tk2dUIDropDownMenu>().Pick((int)Number(p[2])); break;
            case "press":
                // A key, a button, or axes pressed together: press Horizontal 0.7 Vertical -0.7
                if (Enum.TryParse(p[1], out KeyCode key)) Input.PressKey(key);
                // The arguments are read as name/value pairs. "press Horizontal 0.7 Vertical -0.7"
                // presses both buttons and sets their axes to 0.7 and -0.7; a trailing name
                // without a value is only pressed.
                for (int i = 1; i < p.Length; i += 2)
                {
                    Input.PressButton(p[i]);
                    if (i + 1 < p.Length) Input.SetAxis(p[i], Number(p[i + 1]), false);
                }
                break;
            // Hold passes true as the third argument, and release resets the axis to 0 with false.
            // Both return at once, without the command wait.
            case "hold": Input.SetAxis(p[1], Number(p[2]), true); return;
            case "release": Input.SetAxis(p[1], 0f, false); return;
            case "tap": Tap(new Vector2(Number(p[1]), Number(p[2]))); break;
            case "drag": Drag(new Vector2(Number(p[1]), Number(p[2])), new Vector2(Number(p[3]), Number(p[4])), p.Length > 5 ? Number(p[5]) : 0.5f); break;
            case "wait": Wait(Number(p[1])); return;
            case "screen": return;
            case "quit": quitTyped = true; return;
            default: throw new ArgumentException("unknown command " + p[0]);
        }
        // Only commands that break out of the switch get the 0.6 second settle; wait, screen,
        // quit, hold and release return earlier.
        Wait(CommandTime);
    }

    private void Tap(Vector2 point)
    {
        // The press and the lift each get one frame, so a tap spans two frames. The touches are
        // then cleared so none carries into later frames.
        Input.SetMouse(point, true);
        Input.SetTouches(new Touch { position = point, phase = TouchPhase.Began });
        Engine.Step(Frame);
        Input.SetMouse(point, false);
        Input.SetTouches(new Touch { position = point, phase = TouchPhase.Ended });
        Engine.Step(Frame);
        Input.SetTouches();
    }

    private void Drag(Vector2 from, Vector2 to, float seconds)
    {
        Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
        Engine.Step(Frame);
        // Truncates to whole frames and never goes below one; 0.01 seconds gives 0, which is
        // raised to 1.
        int frames = Math.Max(1, (int)(seconds / Frame));
        Vector2 last = from;
        for (int i = 1; i <= frames; i++)
        {
            // Even steps toward the end point: from (0,0) to (100,0) in 4 frames gives x = 25, 50,
            // 75, 100, each with a deltaPosition of 25.
            Vector2 at = from + (to - from) * ((float)i / frames);
            Input.SetTouches(new Touch { position = at, deltaPosition = at - last, phase = TouchPhase.Moved });
            Engine.Step(Frame);
            last = at;
        }
        Input.SetTouches(new Touch { position = to, phase = TouchPhase.Ended });
        Engine.Step(Frame);
        Input.SetTouches();
    }

    private static float Number(string text)
    {
        // Invariant culture, so "0.5" parses the same on every locale. Bad text throws
        // FormatException, which Program catches.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>An active object by name, or by a path of names such as dialogShop/buttonClose.</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // The last name must match an active object, and the earlier names must appear among its
        // ancestors in order, though not as direct parents. When several objects match, the first
        // in SceneObjects order wins.
        GameObject found = Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == names.Last() && Under(g.transform.parent, names, names.Length - 2));
        if (found == null) throw new ArgumentException("nothing active is named " + path);
        return found;
    }

    private static bool Under(Transform t, string[] names, int i)
    {
        // An index below zero means every name has been matched; a plain name with no slash starts
        // here at -1.
        if (i < 0) return true;
        for (; t != null; t = t.parent)
        {
            // The nearest ancestor with the wanted name is taken, and matching continues above it
            // for the earlier names.
            if (t.name == names[i]) return Under(t.parent, names, i - 1);
        }
        return false;
    }

    /// <summary>The log since the last call, and the screen when it changed (or always).</summary>
    public string TakeOutput(bool fullScreen)
    {
        StringBuilder sb = new StringBuilder();
        // Each log line is returned once, indented two spaces.
        for (; printedLog < Log.Count; printedLog++) sb.AppendLine("  " + Log[printedLog]);
        string screen = Screen();
        // The screen is printed only when forced or changed; the marker is updated either way, so
        // an unchanged screen stays quiet next time.
        if (fullScreen || screen != printedScreen) sb.Append(screen);
        printedScreen = screen;
        return sb.ToString();
    }

    /// <summary>What a player sees: the active windows and their text, the knight, the enemies.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("[" + Engine.SceneName + "]");
        // Only a root object named UI is listed; each active direct child is one window line,
        // printed even when it shows no values.
        GameObject ui = Engine.SceneObjects().FirstOrDefault(g => g.name == "UI" && g.transform.parent == null);
        if (ui != null)
        {
            foreach (Transform window in ui.transform)
            {
                if (!window.gameObject.activeInHierarchy) continue;
                List<string> items = new List<string>();
                foreach (Component c in window.gameObject.GetComponentsInChildren<Component>())
                {
                    string value = Shown(c);
                    // Newlines become spaces so that each window stays on one output line.
                    if (!string.IsNullOrEmpty(value)) items.Add(c.name + "=" + value.Replace("\n", " "));
                }
                sb.AppendLine("  " + window.name + (items.Count > 0 ? ": " + string.Join(" | ", items) : string.Empty));
            }
        }
        foreach (string label in Engine.GuiLabels) sb.AppendLine("  label " + label);
        foreach (KnightCustomizer k in Engine.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<KnightCustomizer>()).Where(k => k != null))
        {
            Transform t = k.transform;
            // A hand with no child shows "-".
            string weapon = t.Find("R-hand").childCount > 0 ? t.Find("R-hand").GetChild(0).name : "-";
            string shield = t.Find("L-hand").childCount > 0 ? t.Find("L-hand").GetChild(0).name : "-";
            string line = string.Format("  knight {0} weapon {1} shield {2} facing {3:0}", t.Find("knight").GetComponent<SkinnedMeshRenderer>().material, weapon, shield, Yaw(t));
            KnightController kc = k.GetComponent<KnightController>();
            // Knights without a KnightController, such as menu knights, show no position or
            // health.
            if (kc != null) line += string.Format(" at {0} health {1:0}/{2:0}", t.position, kc.currentHealth, kc.maxHealth);
            sb.AppendLine(line);
        }
        foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Enemy enemy = e.GetComponent<Enemy>();
            sb.AppendLine(string.Format("  enemy {0} at {1} health {2:0}/{3:0}", e.name, e.transform.position, enemy.currentHealth, enemy.maxHealth));
        }
        foreach (string tag in new[] { "Coin", "Mineral", "Crystal" })
        {
            int count = GameObject.FindGameObjectsWithTag(tag).Length;
            // Counts are printed only when positive, as "coins 3".
            if (count > 0) sb.AppendLine("  " + tag.ToLowerInvariant() + "s " + count);
        }
        return sb.ToString();
    }

    private static string Shown(Component c)
    {
        // The first matching case wins, and other component types return null, which keeps them
        // off the screen.
        switch (c)
        {
            case tk2dTextMesh text: return text.text;
            case tk2dBaseSprite sprite: return sprite.spriteName;
            // Shown with two decimals, such as 0.50.
            case tk2dUIScrollbar bar: return bar.Value.ToString("0.00", CultureInfo.InvariantCulture);
            case tk2dUIToggleControl toggle: return toggle.IsOn ? "on" : "off";
            case tk2dUIDropDownMenu menu: return menu.SelectedItem;
            default: return null;
        }
    }

    private static float Yaw(Transform t)
    {
        Vector3 f = t.forward;
        // Atan2(x, z) makes forward +z 0 and +x 90. -x gives -90, which the next line turns into
        // 270, so the result lies in [0, 360).
        float yaw = (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI);
        return yaw < 0 ? yaw + 360 : yaw;
    }
}
