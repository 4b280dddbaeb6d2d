using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: plays Unity's part for the game. Registers the build's scenes, loads scene 0 and
/// runs frames at 60 a second as the typed lines on standard input say:
///   hold KEY / release KEY      press or release a key or pad button (Unity's KeyCode names: W, Space, Joystick1Button0)
///   axis NAME VALUE             set a named axis (e.g. "axis Joy1Axis1 0.5"; quote nothing, the name is all but the last word)
///   click OBJECT                click the active Button (or Toggle) on the object of that name
///   select OBJECT INDEX         choose an option of the active Dropdown of that name
///   slide OBJECT VALUE          move the active Slider of that name
///   send OBJECT MESSAGE         send a message to the object, as an animation clip's event does
///   frames N / wait SECONDS     run N frames / that long (60 frames a second)
///   dump OBJECT                 print the active object's hierarchy and components
/// Blank lines and lines starting with # are skipped. After each line it prints the active scene
/// and what the player would see change. It ends at the end of its input or when the game quits.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        Scenes.Register();
        Host.LoadScene(0);
        var shown = new Dictionary<string, string>();
        Report("start", shown);

        string line;
        int lineNumber = 0;
        while (!Host.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            lineNumber++;
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            string result;
            try
            {
                result = Run(line);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidOperationException)
            {
                result = "not understood (" + e.Message + ")";
            }
            Report(line + (result != null ? "  -> " + result : ""), shown);
        }
        if (Host.QuitRequested) Console.WriteLine("The game quit.");
        return 0;
    }

    /// <summary>Runs one input line; returns a note for the player, or null.</summary>
    static string Run(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string command = words[0].ToLowerInvariant();
        string rest = words.Length > 1 ? line.Substring(line.IndexOf(words[1], words[0].Length, StringComparison.Ordinal)) : "";
        switch (command)
        {
            case "hold":
            case "press":
                Host.HoldKey(ParseKey(rest));
                return null;
            case "release":
                Host.ReleaseKey(ParseKey(rest));
                return null;
            case "axis":
            {
                if (words.Length < 3) throw new FormatException("axis NAME VALUE");
                string name = string.Join(" ", words, 1, words.Length - 2);
                Host.SetAxis(name, ParseFloat(words[words.Length - 1]));
                return null;
            }
            case "click":
                return Click(rest);
            case "select":
            {
                Dropdown d = Find<Dropdown>(string.Join(" ", words, 1, words.Length - 2));
                if (d == null) return "no active dropdown of that name";
                if (!Usable(d)) return "ignored: that dropdown can't be used now";
                d.value = int.Parse(words[words.Length - 1], CultureInfo.InvariantCulture);
                return "chose " + (d.value < d.options.Count ? d.options[d.value].text : d.value.ToString());
            }
            case "slide":
            {
                Slider s = Find<Slider>(string.Join(" ", words, 1, words.Length - 2));
                if (s == null) return "no active slider of that name";
                if (!Usable(s)) return "ignored: that slider can't be used now";
                s.value = ParseFloat(words[words.Length - 1]);
                return "slider at " + s.value.ToString(CultureInfo.InvariantCulture);
            }
            case "send":
            {
                if (words.Length < 3) throw new FormatException("send OBJECT MESSAGE");
                GameObject go = GameObject.Find(string.Join(" ", words, 1, words.Length - 2));
                if (go == null) return "no active object of that name";
                go.SendMessage(words[words.Length - 1], SendMessageOptions.DontRequireReceiver);
                return null;
            }
            case "dump":
            {
                GameObject go = GameObject.Find(rest);
                if (go == null) return "no active object of that name";
                var tree = new System.Text.StringBuilder("hierarchy:");
                Dump(go.transform, "    ", tree);
                return tree.ToString();
            }
            case "frames":
                RunFrames(int.Parse(rest, CultureInfo.InvariantCulture));
                return null;
            case "wait":
                RunFrames(Mathf.CeilToInt(ParseFloat(rest) * 60f - 0.001f));
                return null;
            default:
                throw new FormatException("unknown command '" + words[0] + "'");
        }
    }

    // Prints an object's hierarchy with its components (for finding object names to click).
    static void Dump(Transform t, string indent, System.Text.StringBuilder into)
    {
        into.Append('\n').Append(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + "  ["
            + string.Join(", ", t.gameObject.GetComponents<Component>().Select(c => c.GetType().Name)) + "]");
        foreach (Transform child in t) Dump(child, indent + "  ", into);
    }

    static void RunFrames(int count)
    {
        for (int i = 0; i < count && !Host.QuitRequested; i++) Host.Frame(FrameTime);
    }

    /// <summary>
    /// Clicks as a player does: only an active, interactable button gets it, and only while the
    /// EventSystem is on (the menus turn it off while a screen changes).
    /// </summary>
    static string Click(string name)
    {
        Selectable target = Find<Button>(name) ?? (Selectable)Find<Toggle>(name);
        if (target == null) return "no active button of that name";
        if (!Usable(target)) return "ignored: the button can't be clicked now";
        Button button = target as Button;
        if (button != null) button.onClick.Invoke();
        else ((Toggle)target).isOn = !((Toggle)target).isOn;
        return null;
    }

    static bool Usable(Selectable s)
    {
        return s.interactable && s.isActiveAndEnabled && EventSystem.current != null && EventSystem.current.isActiveAndEnabled;
    }

    static T Find<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name && c.gameObject.activeInHierarchy);
    }

    static KeyCode ParseKey(string name)
    {
        return (KeyCode)Enum.Parse(typeof(KeyCode), name.Trim(), true);
    }

    static float ParseFloat(string s)
    {
        return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    // ---- What the player sees ----

    /// <summary>Prints the scene and each seen thing whose state changed since the last report.</summary>
    static void Report(string line, Dictionary<string, string> shown)
    {
        Dictionary<string, string> now = Seen();
        var changes = new List<string>();
        foreach (var kv in now)
        {
            string before;
            if (!shown.TryGetValue(kv.Key, out before) || before != kv.Value) changes.Add(kv.Key + ": " + kv.Value);
        }
        foreach (string gone in shown.Keys.Where(k => !now.ContainsKey(k)).ToList()) changes.Add(gone + ": gone");
        shown.Clear();
        foreach (var kv in now) shown[kv.Key] = kv.Value;

        Console.WriteLine("> " + line);
        Console.WriteLine("  [" + SceneManager.GetActiveScene().name + "  t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s]"
            + (changes.Count == 0 ? " no change" : ""));
        foreach (string c in changes) Console.WriteLine("    " + c);
    }

    static Dictionary<string, string> Seen()
    {
        var seen = new Dictionary<string, string>();

        // The main menu: its screen and the start button of the selection.
        foreach (MainMenu_Script menu in Object.FindObjectsOfType<MainMenu_Script>())
        {
            seen["menu screen"] = ActiveNames(SceneTools.Get(menu, "screenModes") as GameObject[]);
            GameObject start = SceneTools.Get(menu, "startButton") as GameObject;
            if (start != null)
            {
                Button b = start.GetComponent<Button>();
                seen["start button"] = !start.activeInHierarchy ? "hidden" : (b != null && b.interactable ? "shown" : "shown, disabled");
            }
            seen["hero chosen"] = (bool)SceneTools.Get(menu, "mageSelected") ? "mage" : "warrior";
            if (GameManager.instance != null) seen["play"] = GameManager.instance.isMultiplayer ? "co-op" : "solo";
        }

        // The in-game canvas: its screens.
        foreach (PauseCanvas_Script canvas in Object.FindObjectsOfType<PauseCanvas_Script>())
        {
            seen["canvas screen"] = ActiveNames(SceneTools.Get(canvas, "screenModes") as GameObject[]);
        }

        // The loading screen and the transition that covers the screen.
        if (SceneLoader.instance != null)
        {
            GameObject loading = SceneTools.Get(SceneLoader.instance, "loadingAnim") as GameObject;
            ScreenTransition transition = SceneTools.Get(SceneLoader.instance, "transitionController") as ScreenTransition;
            bool covering = transition != null && transition.IsRunning;
            seen["loading"] = loading != null && loading.activeInHierarchy ? (covering ? "shown, transition running" : "shown") : "hidden";
        }

        // The heroes.
        foreach (PlayerController hero in Object.FindObjectsOfType<PlayerController>().OrderBy(h => h.id))
        {
            Vector3 p = hero.transform.position;
            string life;
            try { life = hero.GetLife().ToString(CultureInfo.InvariantCulture); }
            catch (Exception) { life = "?"; }
            seen["hero " + hero.id] = (hero.IsActif ? "active" : "inactive") + " at ("
                + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ") health " + life;
        }

        if (Host.QuitRequested) seen["game"] = "quit";
        return seen;
    }

    static string ActiveNames(GameObject[] screens)
    {
        if (screens == null) return "-";
        string names = string.Join(", ", screens.Where(s => s != null && s.activeInHierarchy).Select(s => s.name));
        return names.Length == 0 ? "none" : names;
    }

    static string F(float v) { return v.ToString("0.00", CultureInfo.InvariantCulture); }
}
