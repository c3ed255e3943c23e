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
