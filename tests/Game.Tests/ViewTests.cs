using System.Collections.Generic;
using System.Linq;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;
using Xunit;

/// <summary>
/// The view framework's rules: AY_ViewManager's dialog queue and the Android back key.
/// </summary>
[Collection("Game")]
public class ViewTests
{
    readonly GameFixture game;

    public ViewTests(GameFixture game)
    {
        this.game = game;
    }

    /// <summary>
    /// A name queued again is kept once, moved up only by a higher priority (a smaller value).
    /// </summary>
    [Fact]
    public void QueuedDialogsShowOneAtATimeByPriorityAndOnceEach()
    {
        game.Home();
        GameFixture.GetField<List<DialogInfo>>(game.Views, "DialogSequence").Clear();
        List<string> closed = new List<string>();
        game.Views.AddDialog("QuitGameDialog", DialogPriority.Four, null, d => closed.Add("Quit"));
        game.Views.AddDialog("LogoutDialog", DialogPriority.Second, null, d => closed.Add("Logout"));
        game.Views.AddDialog("HowToPlayDialog", DialogPriority.Third, null, d => closed.Add("HowToPlay"));
        game.Views.AddDialog("LogoutDialog", DialogPriority.Four, null, d => closed.Add("LogoutAgain"));
        game.Views.AddDialog("QuitGameDialog", DialogPriority.First, null, d => closed.Add("QuitFirst"));

        game.Views.ShowSequenceDialogs();
        List<string> shown = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            PlayerInput.Settle();
            Assert.Equal(1, game.Views.GetDialogCount());
            shown.Add(game.Views.GetCurrDialogName());
            game.Do("tap btn_CloseDialog");
        }
        Assert.Equal(0, game.Views.GetDialogCount());
        Assert.Equal(new[] { "QuitGameDialog", "LogoutDialog", "HowToPlayDialog" }, shown);
        Assert.Equal(new[] { "QuitFirst", "Logout", "HowToPlay" }, closed);
    }

    [Fact]
    public void BackKeyClosesTheTopDialogFirstAndOnHomeAsksToQuit()
    {
        game.Home();
        game.Do("tap btn_Setting", "tap btn_Redeem", "back");
        Assert.Equal("SettingDialog", game.Views.GetCurrDialogName());
        Assert.Equal(1, game.Views.GetDialogCount());

        game.Do("back");
        Assert.Equal(0, game.Views.GetDialogCount());

        game.Do("back");
        Assert.Equal("QuitGameDialog", game.Views.GetCurrDialogName());
    }

    /// <summary>
    /// Level 1 opens its hand tutorial inside the play screen (AY_UIView.AddView); leaving the
    /// level unloads it with the screen, so it opens again next time and no gone view is called.
    /// </summary>
    [Fact]
    public void ViewOpenedInsideAScreenIsUnloadedWithIt()
    {
        game.Level(1);
        AY_Data.SetBool("eventrecorder", RecordKey.FirstHTPEnd, false, true);
        game.Do("tap btn_MainLevel");
        Assert.NotNull(game.View<HandTutorialDialog>());

        int from = game.Log.Count;
        game.Do("tap btn_Pause", "tap btn_Quit", "tap btn_MainLevel");
        Assert.NotNull(game.View<HandTutorialDialog>());
        Assert.DoesNotContain(game.Log.Skip(from), line => line.StartsWith("Exception"));
    }

    /// <summary>
    /// A view closed without an effect keeps its parts until its caller's lines are done; it is
    /// unloaded on the next frame, once, however often it is closed.
    /// </summary>
    [Fact]
    public void ViewClosedWithoutEffectIsUnloadedOnceAfterTheCallersLines()
    {
        game.Level(1);
        AY_Data.SetBool("eventrecorder", RecordKey.FirstHTPEnd, false, true);
        game.Do("tap btn_MainLevel");
        HandTutorialDialog tutorial = game.View<HandTutorialDialog>();
        int closed = 0;
        tutorial.onClose.AddListener(detail => closed++);
        int from = game.Log.Count;

        tutorial.CloseView(tutorial);
        tutorial.CloseView(tutorial);
        Assert.NotNull(tutorial.GetComponentInChildren<Poly2TriTest>());
        game.Frames(2);
        tutorial.CloseView(tutorial);
        game.Frames(2);
        Assert.Null(game.View<HandTutorialDialog>());
        Assert.Equal(1, closed);
        Assert.DoesNotContain(game.Log.Skip(from), line => line.StartsWith("Exception"));
    }
}
