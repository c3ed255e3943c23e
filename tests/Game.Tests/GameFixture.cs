using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using RalbeVex.Public;
using ShareServer;
using SYVORIX.UIFrame;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started once for all tests as the host starts it, on the scene and prefabs that
/// Scene.Load builds, with its player data in a fresh temporary folder and the game's server URLs
/// pointed at the share-server stand-in. The game's state is static, as on a device, so tests share
/// it: each starts from the home screen and sets up what it relies on.
/// </summary>
public class GameFixture : IDisposable
{
    public readonly string DataPath;
    public readonly LocalShareServer Server;
    public readonly GameApp App;
    public readonly List<string> Log = new List<string>();

    public GameFixture()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Server = LocalShareServer.Start();
        Environment.SetEnvironmentVariable("UNITY_WWW_URL_MAP", "https://share.example/=" + Server.Url);
        Application.logMessageReceived += (condition, stackTrace, type) => Log.Add(type + ": " + condition + (type == LogType.Exception ? "\n" + stackTrace : string.Empty));

        App = Scene.Load();
        PlayerInput.Settle();
    }

    public AY_ViewManager Views
    {
        get { return AY_ViewManager.main; }
    }

    /// <summary>
    /// The player's actions, as the host takes them ("tap btn_Setting", "swipe CAT", "type NAME
    /// TEXT", "back"), each followed by frames until the game has settled.
    /// </summary>
    public void Do(params string[] actions)
    {
        foreach (string action in actions)
        {
            string error = PlayerInput.Do(action);
            Assert.True(error == null, error + "\n" + PlayerInput.Describe());
            PlayerInput.Settle();
            NoException();
        }
    }

    int m_Checked;

    /// <summary>
    /// Fails where the game logged an exception since the last check.
    /// </summary>
    public void NoException()
    {
        int from = m_Checked;
        m_Checked = Log.Count;
        string logged = Log.GetRange(from, m_Checked - from).Find(line => line.StartsWith("Exception"));
        Assert.True(logged == null, logged);
    }

    /// <summary>
    /// The open view of type T: the screen, a dialog or a view inside them.
    /// </summary>
    public T View<T>() where T : AY_View
    {
        foreach (AY_View view in Views.GetCurrViews())
        {
            T found = view.GetComponentInChildren<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Back on the home screen with no dialog open or queued, whatever the last test left.
    /// </summary>
    public void Home()
    {
        PlayerInput.Settle();
        GetField<List<DialogInfo>>(Views, "DialogSequence").Clear();
        Views.CloseAllDialog();
        if (Views.GetCurrScreenName() != "HomeScreen")
        {
            Views.GotoScreen("HomeScreen");
        }
        PlayerInput.Settle();
        Views.CloseAllDialog();
        PlayerInput.Settle();
    }

    /// <summary>
    /// The tutorials' records, each the end of one tutorial.
    /// </summary>
    public static readonly string[] Tutorials = { "FirstHTPEnd", "ShowHintShuffleTutorial", "ShowGoldLetterHandTutorialEnd",
        "ShowGoldenLetterTutorial", "ShowStarTutorial", "ShowSpecialLevelTutorial", "ShowCrossyTutorial", RecordKey.HideWordsShow, "ShowLevelSceneTutorial" };

    public static void SeeTutorials(bool seen)
    {
        foreach (string key in Tutorials)
        {
            AY_Data.SetBool("eventrecorder", key, seen, true);
        }
    }

    /// <summary>
    /// At home, the player at `level` with its record (or the one given) and bonus words dropped,
    /// and the tutorials seen.
    /// </summary>
    public void Level(int level, string record = null)
    {
        Home();
        GameCheat.ExecuteCheatCode("gotolevel" + level);
        foreach (string category in new[] { "hintrecorder", "hidewords", "hidewordscur" })
        {
            AY_Data.DeleteKey(category, level.ToString());
        }
        if (record != null)
        {
            AY_Data.SetString("hintrecorder", level.ToString(), record, true);
        }
        SeeTutorials(true);
    }

    /// <summary>
    /// The player at `level` (see Level) taps play; returns the play screen's core.
    /// </summary>
    public CoreController Play(int level, string record = null)
    {
        Level(level, record);
        Do("tap btn_MainLevel");
        return Core();
    }

    /// <summary>
    /// The play screen's core, ready for the player's swipes.
    /// </summary>
    public CoreController Core()
    {
        PlayScreen screen = View<PlayScreen>();
        Assert.True(screen != null, PlayerInput.Describe());
        CoreController core = screen.GetComponentInChildren<CoreController>();
        Assert.True(core.IsInteractable());
        return core;
    }

    public void Frames(int count)
    {
        EngineLoop.Run(count);
        NoException();
    }

    /// <summary>
    /// Runs frames until the condition holds; fails after maxFrames.
    /// </summary>
    public void RunUntil(Func<bool> condition, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            EngineLoop.Step();
            // Lets loopback replies arrive before the game's own network timeouts run out.
            System.Threading.Thread.Sleep(2);
        }
        Assert.True(condition(), "condition not reached after " + maxFrames + " frames");
        NoException();
    }

    /// <summary>
    /// Starts the program itself on a data folder, does the actions and returns what it printed.
    /// </summary>
    public static string RunHost(string dataPath, params string[] actions)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(PlayerInput).Assembly.Location + "\"");
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataPath;
        start.Environment.Remove("UNITY_WWW_URL_MAP");
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(string.Join("\n", actions) + "\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    public void Dispose()
    {
        Server.Dispose();
        Directory.Delete(DataPath, true);
    }

    public static T GetField<T>(object target, string name)
    {
        return (T)FindField(target is Type ? (Type)target : target.GetType(), name).GetValue(target is Type ? null : target);
    }

    public static void SetField(object target, string name, object value)
    {
        FindField(target is Type ? (Type)target : target.GetType(), name).SetValue(target is Type ? null : target, value);
    }

    static FieldInfo FindField(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return f;
            }
        }
        throw new MissingFieldException(type.Name, name);
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
