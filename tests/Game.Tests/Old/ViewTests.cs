using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ViewTests
{
    readonly GameFixture game;

    public ViewTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void GotoScreenMakesTheScreenCurrentAfterInitLoadAndEnterEnd()
    {
        AY_ViewManager views = game.Views;
        ViewSetup.Settle(game);
        if (views.GetCurrScreenName() != "HomeScreen")
        {
            views.GotoScreen("HomeScreen");
        }
        AY_Data.SetBool("apprecorder", "HaveClickRate", true);
        Hashtable entered = null;
        AY_EventHandler onEnterEnd = e => entered = e.data as Hashtable;
        views.AddListener("enterEnd", onEnterEnd);
        try
        {
            Player.LevelWinInfo info = new Player.LevelWinInfo();
            views.GotoScreenForward("FinishGameScreen", info);

            FinishGameScreen screen = views.GetLayer("screen").GetComponentInChildren<FinishGameScreen>();
            Assert.True(screen.onInitInvoked && screen.onLoadInvoked);
            Assert.Same(info, GameFixture.GetField<Player.LevelWinInfo>(screen, "winInfo"));
            Assert.Equal("HomeScreen", views.GetCurrScreenName());

            List<int> states = new List<int>();
            screen.onAnimStateChanged.AddListener(states.Add);
            game.RunUntil(() => entered != null);

            Assert.Same(screen, views.GetCurrScreen());
            Assert.Equal(new[] { (int)Dialog.AnimState.Entering, (int)Dialog.AnimState.Entered }, states);
            Assert.Equal("FinishGameScreen", entered["enter"]);
            Assert.Equal("HomeScreen", entered["exit"]);
        }
        finally
        {
            views.RemoveListener("enterEnd", onEnterEnd);
            AY_Data.DeleteKey("apprecorder", "HaveClickRate");
            game.RunUntil(() => !views.IsTransiting());
            views.GotoScreen("HomeScreen");
            ViewSetup.Settle(game);
        }
        Assert.Equal("HomeScreen", views.GetCurrScreenName());
    }

    [Fact]
    public void DialogQueueShowsByPriorityOneAtATimeAndDropsDuplicates()
    {
        AY_ViewManager views = game.Views;
        ViewSetup.Settle(game);
        game.Prefab<QuitGameDialog>();
        game.Prefab<LogoutDialog>();
        game.Prefab<FreeHintDialog>("BtnOK");
        List<string> closed = new List<string>();
        views.AddDialog("QuitGameDialog", DialogPriority.Four, null, d => closed.Add("Quit"));
        views.AddDialog("LogoutDialog", DialogPriority.Second, null, d => closed.Add("Logout"));
        views.AddDialog("FreeHintDialog", DialogPriority.Third, null, d => closed.Add("FreeHint"));
        views.AddDialog("LogoutDialog", DialogPriority.Four, null, d => closed.Add("LogoutAgain"));
        views.AddDialog("QuitGameDialog", DialogPriority.First, null, d => closed.Add("QuitFirst"));

        views.ShowSequenceDialogs();
        List<string> shown = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            game.RunUntil(() => views.GetDialogCount() == 1 && !views.IsTransiting());
            game.Frames(3);
            Assert.Equal(1, views.GetDialogCount());
            shown.Add(views.GetCurrDialogName());
            views.CloseCurrDialog();
        }
        game.Frames(3);

        Assert.Equal(0, views.GetDialogCount());
        Assert.Equal(new[] { "QuitGameDialog", "LogoutDialog", "FreeHintDialog" }, shown);
        Assert.Equal(new[] { "QuitFirst", "Logout", "FreeHint" }, closed);
    }

    [Fact]
    public void ButtonClickReachesTheDialogHandlerAndNormalCloseFiresOnClose()
    {
        AY_ViewManager views = game.Views;
        ViewSetup.Settle(game);
        game.Prefab<FreeHintDialog>("BtnOK");
        views.PopupDialog("FreeHintDialog");
        game.Frames(1);
        AY_DialogView dialog = views.GetDialog("FreeHintDialog");
        int detail = -1;
        dialog.onClose.AddListener(d => detail = d);

        ViewSetup.Button(dialog, "BtnOK").onClick.Invoke();
        game.RunUntil(() => detail != -1);

        Assert.Equal(1, detail);
        Assert.Equal(0, views.GetDialogCount());
        game.Frames(1);
        Assert.True(dialog == null);
    }
}

/// <summary>
/// View set-up shared by the tests: blank dialog prefabs with their buttons, and an empty dialog
/// stack and queue.
/// </summary>
static class ViewSetup
{
    static HashSet<string> registered = new HashSet<string>();
    public static AY_Button Button(AY_View view, string name)
    {
        foreach (AY_Button button in view.GetComponentsInChildren<AY_Button>(true))
        {
            if (button.name == name)
            {
                return button;
            }
        }
        return null;
    }

    public static void Settle(GameFixture game)
    {
        GameFixture.GetField<List<DialogInfo>>(game.Views, "DialogSequence").Clear();
        game.RunUntil(() => !game.Views.IsTransiting());
        game.Views.CloseAllDialog();
        game.Frames(2);
    }
}
