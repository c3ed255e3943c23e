using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Helpers of the tutorial, settings, social and audio tests.
/// </summary>
static class SocialKit
{
    /// <summary>
    /// Opens a dialog by name as the game does, from a blank prefab (registered once) that holds
    /// AY_Buttons with the given names, as the real prefab holds its buttons.
    /// </summary>
    public static T Open<T>(GameFixture game, object args, params string[] buttons) where T : AY_DialogView
    {
        Prefab<T>(game, buttons);
        string name = typeof(T).Name;
        game.Views.PopupDialog(name, AY_EffectType.None, args);
        game.Frames(2);
        T dialog = game.Views.GetDialog(name) as T;
        Assert.NotNull(dialog);
        return dialog;
    }

    /// <summary>
    /// The view's registered prefab (a blank one is registered the first time), holding AY_Buttons
    /// with the given names.
    /// </summary>
    public static GameObject Prefab<T>(GameFixture game, params string[] buttons) where T : Component
    {
        GameObject prefab = game.Views.FindPrefabInPrePrabsArr(typeof(T).Name);
        if (prefab == null)
        {
            prefab = GameFixture.BlankPrefab<T>();
            game.RegisterPrefabs(prefab);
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
        return prefab;
    }

    public static void Close(GameFixture game, AY_DialogView dialog)
    {
        if (dialog != null && game.Views.GetDialog(dialog.viewName) == dialog)
        {
            game.Views.CloseDialog(dialog);
        }
        game.Frames(2);
    }

    static PointerEventData Tap()
    {
        return new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
    }

    /// <summary>
    /// Taps the view's button once it takes taps (the view manager blocks them while a view opens).
    /// </summary>
    public static void Click(GameFixture game, Component view, string button)
    {
        Transform t = view.transform.Find(button);
        Assert.True(t != null, button + " not in " + view.name);
        Click(game, t.GetComponent<Selectable>());
    }

    public static void Click(GameFixture game, Selectable control)
    {
        game.RunUntil(() => control.IsActive() && control.IsInteractable(), 120);
        ((IPointerClickHandler)control).OnPointerClick(Tap());
    }

    /// <summary>
    /// True when a log line since `from` contains the text.
    /// </summary>
    public static bool Logged(GameFixture game, int from, string text)
    {
        for (int i = from; i < game.Log.Count; i++)
        {
            if (game.Log[i].Contains(text))
            {
                return true;
            }
        }
        return false;
    }
}
