using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh world, fresh save folder and the game's static fields as they were at launch.
/// </summary>
public abstract class GameTest : IDisposable
{
    static List<KeyValuePair<FieldInfo, object>> launchStatics;
    protected readonly string dataPath;

    protected GameTest()
    {
        Host.Reset();
        RestoreStatics();
        dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Host.SetPersistentDataPath(dataPath);
    }

    public virtual void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    /// <summary>Puts every static field of the game's classes back to its value at launch (singletons, flags).</summary>
    static void RestoreStatics()
    {
        if (launchStatics == null)
        {
            launchStatics = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type t in typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    object v = f.GetValue(null);
                    launchStatics.Add(new KeyValuePair<FieldInfo, object>(f, v is Array a ? a.Clone() : v));
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> s in launchStatics)
        {
            s.Key.SetValue(null, s.Value is Array a ? a.Clone() : s.Value);
        }
    }

    /// <summary>Boots the game: scene 0, whose Loader opens the main menu.</summary>
    protected static void Boot()
    {
        Scenes.Register();
        Host.LoadScene(0);
        Host.Frames(3);
    }

    /// <summary>Boots, then opens the first level as the menu's new game does.</summary>
    protected static void StartLevel()
    {
        Boot();
        ValueManager.instance.level = 0;
        GameManager.instance.NextLevel();
        UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        Host.Frames(3);
    }

    /// <summary>Clicks a UI button as a player does: the active button object of that name.</summary>
    protected static void Click(string name)
    {
        GameObject button = GameObject.Find(name);
        Assert.True(button != null, "no active button " + name);
        button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }

    /// <summary>A key pressed for one frame, then released.</summary>
    protected static void Press(KeyCode key)
    {
        Host.HoldKey(key);
        Host.Frame();
        Host.ReleaseKey(key);
    }

    /// <summary>The hero of that id ('M' the mage, 'G' the warrior), active or not.</summary>
    protected static PlayerController Hero(char id)
    {
        return UnityEngine.Object.FindObjectsOfType<PlayerController>(true).First(p => p.id == id);
    }

    protected static void NoExceptions()
    {
        Assert.True(Host.Exceptions.Count == 0, string.Join("\n", Host.Exceptions.Select(e => e.ToString())));
    }
}
