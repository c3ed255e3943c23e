using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ShareServer;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started once for all tests, as the host starts it, with its player data in a fresh
/// temporary folder and the game's server URLs pointed at the share-server stand-in. The game's
/// state is static, as on a device, so tests share it and each sets up what it relies on.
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
        Application.logMessageReceived += (condition, stackTrace, type) => Log.Add(type + ": " + condition);

        App = Scene.Load();
        RegisterPrefabs(BlankPrefab<HomeScreen>(), BlankPrefab<AY_AlertDialog>("BtnOK", "BtnCancel"));
        Frames(10);
    }

    public AY_ViewManager Views
    {
        get { return AY_ViewManager.main; }
    }

    public void Frames(int count)
    {
        EngineLoop.Run(count);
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

    /// <summary>
    /// Fills a serialized field as a prefab or the scene file would.
    /// </summary>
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

    static GameObject prefabHolder;

    /// <summary>
    /// A blank prefab of the component T: a GameObject named after T, holding AY_Buttons with the
    /// given names, whose empty serialized engine references get blank engine objects, as an
    /// unstyled prefab would hold.
    /// </summary>
    public static GameObject BlankPrefab<T>(params string[] buttons) where T : Component
    {
        // Kept under an inactive holder, so it stays an asset: it never wakes, and its copies are active.
        if (prefabHolder == null)
        {
            prefabHolder = new GameObject("Prefabs");
            prefabHolder.SetActive(false);
        }
        GameObject prefab = new GameObject(typeof(T).Name, typeof(RectTransform));
        prefab.transform.SetParent(prefabHolder.transform, false);
        FillBlank(prefab.AddComponent<T>(), 2);
        AddButtons(prefab, buttons);
        return prefab;
    }

    /// <summary>
    /// Each empty serialized engine reference of the component gets a child GameObject carrying
    /// what the field asks for; the game's own components added so get theirs too, depth levels down.
    /// </summary>
    public static void FillBlank(Component component, int depth = 1)
    {
        for (Type t = component.GetType(); t != null && t.Assembly == typeof(GameApp).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                bool engineType = f.FieldType == typeof(GameObject) || (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract);
                if (!serialized || !engineType || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(component) != null)
                {
                    continue;
                }
                GameObject child = new GameObject(f.Name, typeof(RectTransform));
                child.transform.SetParent(component.transform, false);
                if (f.FieldType == typeof(GameObject))
                {
                    f.SetValue(component, child);
                }
                else if (typeof(Transform).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(component, child.transform);
                }
                else
                {
                    Component added = child.AddComponent(f.FieldType);
                    f.SetValue(component, added);
                    if (depth > 1 && f.FieldType.Assembly == typeof(GameApp).Assembly)
                    {
                        FillBlank(added, depth - 1);
                    }
                }
            }
        }
    }

    static void AddButtons(GameObject prefab, string[] buttons)
    {
        foreach (string button in buttons)
        {
            if (prefab.transform.Find(button) == null)
            {
                GameObject go = new GameObject(button, typeof(RectTransform));
                go.transform.SetParent(prefab.transform, false);
                go.AddComponent<AY_Button>();
            }
        }
    }

    /// <summary>
    /// Puts prefabs first in the view manager's list, as the scene's prefab list would hold them.
    /// </summary>
    public void RegisterPrefabs(params GameObject[] prefabs)
    {
        List<GameObject> all = new List<GameObject>(prefabs);
        all.AddRange(GetField<GameObject[]>(Views, "prefabs"));
        SetField(Views, "prefabs", all.ToArray());
    }

    /// <summary>
    /// The view's registered prefab, a blank one the first time, holding AY_Buttons with the names.
    /// </summary>
    public GameObject Prefab<T>(params string[] buttons) where T : Component
    {
        GameObject prefab = Views.FindPrefabInPrePrabsArr(typeof(T).Name);
        if (prefab == null)
        {
            RegisterPrefabs(prefab = BlankPrefab<T>());
        }
        AddButtons(prefab, buttons);
        return prefab;
    }

    /// <summary>
    /// Opens a dialog by name as the game does, from its prefab (see Prefab).
    /// </summary>
    public T OpenDialog<T>(object args, params string[] buttons) where T : AY_DialogView
    {
        Prefab<T>(buttons);
        Views.PopupDialog(typeof(T).Name, AY_EffectType.None, args);
        Frames(2);
        T dialog = Views.GetDialog(typeof(T).Name) as T;
        Assert.NotNull(dialog);
        return dialog;
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
