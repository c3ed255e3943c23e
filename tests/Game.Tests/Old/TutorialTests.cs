using System;
using System.Collections.Generic;
using System.Reflection;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 11: tutorials (TutorialManager's rules from Data/tutorCondInfo) and the tutorial hole
/// (Poly2TriTest).
/// </summary>
[Collection("Game")]
public class TutorialTests
{
    readonly GameFixture game;

    public TutorialTests(GameFixture game)
    {
        this.game = game;
    }

    static readonly string[] Tutorials = { "FirstHTPEnd", "ShowHintShuffleTutorial", "ShowGoldLetterHandTutorialEnd",
        "ShowGoldenLetterTutorial", "ShowStarTutorial", "ShowSpecialLevelTutorial", "ShowCrossyTutorial" };

    [Theory]
    [InlineData(1, 1, "HandTutorialDialog")]
    [InlineData(3, 3, null)]
    [InlineData(5, 1, null)]
    public void PlayScreenShowsTheHandTutorialOnlyOnTopLevelOne(int top, int level, string tutorial)
    {
        // PlayTests registers the play screen's blank prefab.
        new PlayTests(game);
        GameObject prefab = game.Prefab<HandTutorialDialog>();
        if (prefab.GetComponentInChildren<Poly2TriTest>(true) == null)
        {
            new GameObject("GuideMask", typeof(RectTransform), typeof(Poly2TriTest)).transform.SetParent(prefab.transform, false);
        }
        foreach (string key in Tutorials)
        {
            AY_Data.SetBool("eventrecorder", key, false, true);
        }
        GameCheat.ExecuteCheatCode("gotolevel" + top);
        GameApp.player.SetCheatSelectedLevel(level);
        AY_Data.DeleteKey("hintrecorder", level.ToString());
        GameApp.Mode = GameMode.Normal;
        game.Views.GotoScreen("PlayScreen");
        AY_ScreenView screen = game.Views.GetCurrScreen();
        try
        {
            CoreController core = GameFixture.GetField<CoreController>(screen, "m_CoreController");
            game.RunUntil(() => core.levelInfo != null && core.IsInteractable(), 120);
            game.Frames(2);
            AY_DialogView shown = TutorialManager.Instance.dlgView;
            Assert.Equal(tutorial, shown == null ? null : shown.viewName);
        }
        finally
        {
            if (TutorialManager.Instance.dlgView != null)
            {
                screen.CloseView(TutorialManager.Instance.dlgView);
            }
            foreach (string key in Tutorials)
            {
                AY_Data.SetBool("eventrecorder", key, true, true);
            }
            game.Views.GotoScreen("HomeScreen");
            game.Frames(2);
        }
    }

    static double TriangleArea(Vector3 a, Vector3 b, Vector3 c)
    {
        return Math.Abs((double)(b.x - a.x) * (c.y - a.y) - (double)(c.x - a.x) * (b.y - a.y)) / 2;
    }

    [Fact]
    public void HoleMeshCoversMaskLessHolesAndTapsPassOnlyThroughHoles()
    {
        GameObject go = new GameObject("GuideMask", typeof(RectTransform));
        Poly2TriTest mask = go.AddComponent<Poly2TriTest>();
        mask.Reset();
        mask.AddRoundRect(new Vector2(200, 300), new Vector2(400, 120), 20);
        mask.AddRect(new Vector2(-300, -200), new Vector2(160, 100));
        mask.AddHoles();

        VertexHelper vh = new VertexHelper();
        typeof(Poly2TriTest).GetMethod("OnPopulateMesh", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mask, new object[] { vh });
        List<UIVertex> verts = GameFixture.GetField<List<UIVertex>>(vh, "m_Vertices");
        List<int> indices = GameFixture.GetField<List<int>>(vh, "m_Indices");
        double area = 0;
        for (int i = 0; i < indices.Count; i += 3)
        {
            area += TriangleArea(verts[indices[i]].position, verts[indices[i + 1]].position, verts[indices[i + 2]].position);
        }
        // The round hole has 16 points a corner (short of each arc's end), so it is a little smaller.
        double expected = 3000.0 * 3000 - 160 * 100 - (400 * 120 - (4 - Math.PI) * 20 * 20);
        Assert.InRange(area, expected, expected + 100);

        Assert.False(mask.IsRaycastLocationValid(new Vector2(350, 340), null));
        Assert.False(mask.IsRaycastLocationValid(new Vector2(-300, -200), null));
        Assert.True(mask.IsRaycastLocationValid(new Vector2(200, 380), null));
        Assert.True(mask.IsRaycastLocationValid(new Vector2(0, 0), null));
        UnityEngine.Object.Destroy(go);
    }
}
