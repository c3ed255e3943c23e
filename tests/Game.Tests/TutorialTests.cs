using System;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using Xunit;

/// <summary>
/// Which tutorial opens when (TutorialManager's conditions from Data/tutorCondInfo), and the
/// hole its mask (Poly2TriTest) cuts over what a tutorial points at.
/// </summary>
[Collection("Game")]
public class TutorialTests
{
    readonly GameFixture game;

    public TutorialTests(GameFixture game)
    {
        this.game = game;
    }

    /// <summary>
    /// With no tutorial seen but `seen`, the player at `top` does the actions; the tutorial that
    /// opens.
    /// </summary>
    AY_DialogView ShowTutorial(int top, string seen, string actions)
    {
        game.Home();
        GameCheat.ExecuteCheatCode("gotolevel" + top);
        AY_Data.DeleteKey("hintrecorder", top.ToString());
        GameFixture.SeeTutorials(false);
        if (seen != null)
        {
            AY_Data.SetBool("eventrecorder", seen, true, true);
        }
        game.Do(actions.Split('|'));
        return TutorialManager.Instance.dlgView;
    }

    /// <summary>
    /// The tutorial closed as a screen closes it before the player leaves, and all seen.
    /// </summary>
    void CloseTutorial()
    {
        if (TutorialManager.Instance.dlgView != null)
        {
            game.Views.CloseView(TutorialManager.Instance.dlgView);
        }
        GameFixture.SeeTutorials(true);
    }

    /// <summary>
    /// Each row a branch of the conditions; the crossword's tutorial follows the star's.
    /// </summary>
    [Theory]
    [InlineData(1, null, "tap btn_MainLevel", "HandTutorialDialog")]
    [InlineData(2, null, "tap btn_MainLevel", "HintAndShuffleDlg")]
    [InlineData(6, null, "tap btn_MainLevel", "StarTutorialDialog")]
    [InlineData(13, null, "tap btn_MainLevel", "GoldenLetterHandTutorialDialog")]
    [InlineData(21, "ShowStarTutorial", "tap btn_MainLevel", "CrossyTutorialDialog")]
    [InlineData(41, null, "tap btn_MainLevel", "LevelSceneTutorialDialog")]
    [InlineData(41, null, "tap btn_MainLevel|tap btn_Close|tap btn_Close|tap Starter|tap Level 2", null)]
    public void TheTutorialOfTheLevelOpensOnTheTopLevelOnly(int top, string seen, string actions, string tutorial)
    {
        try
        {
            AY_DialogView shown = ShowTutorial(top, seen, actions);
            Assert.Equal(tutorial, shown == null ? null : shown.viewName);
        }
        finally
        {
            CloseTutorial();
        }
    }

    /// <summary>
    /// Level 13's golden-letter tutorial: OK starts its hand demo once the step's animation ends,
    /// the player's word stops it, and Got it closes the tutorial. The next demo on the same
    /// screen, the crossword tutorial's on level 21, shows a word of its own level.
    /// </summary>
    [Fact]
    public void GoldenLetterDemoRunsAfterItsStepGotItClosesItAndTheNextDemoShowsItsOwnLevel()
    {
        List<string> thrown = new List<string>();
        Application.LogCallback onLog = (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception && (stackTrace.Contains("Tutorial") || stackTrace.Contains("SimulatePlay")))
            {
                thrown.Add(condition + stackTrace);
            }
        };
        Application.logMessageReceived += onLog;
        try
        {
            ShowTutorial(13, null, "tap btn_MainLevel|tap btn_OK");
            CoreController core = game.View<PlayScreen>().GetComponentInChildren<CoreController>();
            Assert.True(GameFixture.GetField<bool>(core, "simulatePlaying"));
            game.Do("swipe ART", "tap btn_Continue", "tap btn_GotIt");
            Assert.Null(game.View<GoldenLetterHandTutorialDialog>());

            AY_Data.SetBool("eventrecorder", "ShowStarTutorial", true, true);
            AY_Data.SetBool("eventrecorder", "ShowLimitedSale", true, true);
            AY_Data.SetString("taskrecorder", "LastDailyRewardDate", DateTime.Now.ToString());
            GameCheat.ExecuteCheatCode("gotolevel20");
            game.Do("swipe CAR", "swipe FAR", "swipe FACT", "swipe CRAFT", "tap btn_Next", "tap btn_Continue1");
            Assert.Equal(21, core.Level);
            Assert.True(GameFixture.GetField<bool>(core, "simulatePlaying"));
            Assert.Empty(thrown);
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            CloseTutorial();
        }
    }

    static double Area(IList<UIVertex> triangles)
    {
        double area = 0;
        for (int i = 0; i < triangles.Count; i += 3)
        {
            Vector3 a = triangles[i].position, b = triangles[i + 1].position, c = triangles[i + 2].position;
            area += Math.Abs((double)(b.x - a.x) * (c.y - a.y) - (double)(c.x - a.x) * (b.y - a.y)) / 2;
        }
        return area;
    }

    /// <summary>
    /// The first tutorial's first hole (a round rect 420x120 over the first answer line) cut by
    /// its condition info: the mask then dims the 3000x3000 square less the hole, and lets taps
    /// through only in the hole.
    /// </summary>
    [Fact]
    public void MaskDimsAllButTheHoleOverTheFirstAnswerAndLetsTapsThroughIt()
    {
        try
        {
            AY_DialogView tutorial = ShowTutorial(1, null, "tap btn_MainLevel");
            Poly2TriTest mask = tutorial.GetComponentInChildren<Poly2TriTest>();
            TutorialManager.Instance.AddHolesByInfo(tutorial, 1);
            game.Frames(1);
            // The round hole has 16 points a corner, short of each arc's end, so it is a little smaller.
            double expected = 3000.0 * 3000 - (420 * 120 - (4 - Math.PI) * 20 * 20);
            Assert.InRange(Area(mask.drawnTriangles), expected, expected + 100);

            Transform line = game.View<PlayScreen>().transform.Find("Core/AnswerShowArea/AnswerContainerBg/NormalAnswerContainer/AnswerCloumn1/AnswerLine11");
            Vector2 hole = RectTransformUtility.WorldToScreenPoint(Camera.main, line.position);
            Assert.False(mask.IsRaycastLocationValid(hole + new Vector2(200, 50), Camera.main));
            Assert.True(mask.IsRaycastLocationValid(hole + new Vector2(0, 100), Camera.main));
        }
        finally
        {
            CloseTutorial();
        }
    }
}
