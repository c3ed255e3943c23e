using System;
using System.Collections.Generic;
using System.Reflection;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers of the economy tests (shop, ads, rewards, tasks, redeem, mail, analytics).
/// </summary>
static class EconomyKit
{
    static GameObject shelf;

    public static void SetCoins(int count)
    {
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, count);
    }

    /// <summary>
    /// Opens a dialog by name from a blank prefab that holds AY_Buttons with the given names, as
    /// the real prefab holds its buttons; a view's own components get blank fields too.
    /// </summary>
    public static T OpenDialog<T>(GameFixture game, object args, params string[] buttons) where T : AY_DialogView
    {
        string name = typeof(T).Name;
        GameObject prefab = game.Views.FindPrefabInPrePrabsArr(name);
        if (prefab == null || !prefab.activeSelf || prefab.activeInHierarchy)
        {
            prefab = GameFixture.BlankPrefab<T>();
            foreach (Transform child in prefab.transform)
            {
                foreach (MonoBehaviour mb in child.GetComponents<MonoBehaviour>())
                {
                    FillBlank(mb);
                }
            }
            // A prefab asset is active but never awake: it is kept under an inactive holder.
            if (shelf == null)
            {
                shelf = new GameObject("EconomyPrefabs");
                shelf.SetActive(false);
            }
            prefab.transform.SetParent(shelf.transform, false);
            prefab.SetActive(true);
            List<GameObject> all = new List<GameObject>(GameFixture.GetField<GameObject[]>(game.Views, "prefabs"));
            all.Insert(0, prefab);
            GameFixture.SetField(game.Views, "prefabs", all.ToArray());
        }
        foreach (string button in buttons)
        {
            if (prefab.transform.Find(button) == null)
            {
                GameObject go = new GameObject(button, typeof(RectTransform));
                go.transform.SetParent(prefab.transform, false);
                go.AddComponent<AY_Button>();
            }
        }
        game.Views.PopupDialog(name, AY_EffectType.None, args);
        game.Frames(2);
        T dialog = game.Views.GetDialog(name) as T;
        Assert.NotNull(dialog);
        return dialog;
    }

    public static void Click(Component view, string button)
    {
        Transform t = view.transform.Find(button);
        Assert.True(t != null, button + " not in " + view.name);
        t.GetComponent<AY_Button>().onClick.Invoke();
    }

    /// <summary>
    /// Empty serialized engine references of a component nested in a prefab get blank objects.
    /// </summary>
    static void FillBlank(MonoBehaviour mb)
    {
        if (mb.GetType().Assembly != typeof(GameApp).Assembly)
        {
            return;
        }
        foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
            if (!serialized || f.GetValue(mb) != null || !typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract)
            {
                continue;
            }
            GameObject child = new GameObject(f.Name, typeof(RectTransform));
            child.transform.SetParent(mb.transform, false);
            f.SetValue(mb, typeof(Transform).IsAssignableFrom(f.FieldType) ? child.transform : child.AddComponent(f.FieldType));
        }
    }

    /// <summary>
    /// The AY_Data store starting afresh for one category: its cache is dropped, so the next read
    /// loads the saved file, as after a restart.
    /// </summary>
    public static void ReloadCategory(string category)
    {
        FieldInfo f = typeof(AY_Data).GetField("categories", BindingFlags.Static | BindingFlags.NonPublic);
        ((System.Collections.IDictionary)f.GetValue(null)).Remove(category);
    }

    /// <summary>
    /// Runs frames at about real speed (so a server's answer comes before the game's timeout)
    /// until the alert dialog is up, then presses its OK button.
    /// </summary>
    public static string PressAlertOk(GameFixture game)
    {
        Func<bool> up = () => game.Views.GetDialog(AY_AlertDialog.VIEW_NAME) is AY_AlertDialog a && !a.closing;
        for (int i = 0; i < 600 && !up(); i++)
        {
            game.Frames(1);
            System.Threading.Thread.Sleep(15);
        }
        Assert.True(up(), "no alert");
        AY_AlertDialog alert = (AY_AlertDialog)game.Views.GetDialog(AY_AlertDialog.VIEW_NAME);
        string message = alert.m_MessageText.text;
        alert.m_BtnOK.onClick.Invoke();
        game.Frames(2);
        return message;
    }
}
