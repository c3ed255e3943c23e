using System;
using System.Collections.Generic;
using CloudSave;
using Facebook;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 14 and 15: Facebook sign-in and cloud sync, invite, sharing, rating prompts (RateHelper's
/// rules) and the questionnaire.
/// </summary>
[Collection("Game")]
public class SocialTests
{
    readonly GameFixture game;

    public SocialTests(GameFixture game)
    {
        this.game = game;
    }

    void CloseDialogs(params string[] names)
    {
        foreach (string name in names)
        {
            SocialKit.Close(game, game.Views.GetDialog(name));
        }
    }

    [Theory]
    [InlineData(4, 12, 12)]
    [InlineData(15, 6, 15)]
    public void DataSyncConnectsAndKeepsTheHigherLevel(int local, int remote, int expected)
    {
        FBHelper.DisConnectFB();
        GameCheat.ExecuteCheatCode("gotolevel" + local);
        CloudRecords.Write(FacebookSdk.LocalUserId, new Dictionary<string, string> { { "Level", remote.ToString() } });
        game.Prefab<DataSyncDialog>("BtnConnectFB");
        SettingDialog setting = game.OpenDialog<SettingDialog>(null, "BtnDataSync");
        try
        {
            SocialKit.Click(game, setting, "BtnDataSync");
            game.RunUntil(() => game.Views.GetDialog("DataSyncDialog") != null, 60);
            SocialKit.Click(game, game.Views.GetDialog("DataSyncDialog"), "BtnConnectFB");
            game.RunUntil(() => game.Views.GetDialog("FBSuccessDialog") != null, 120);

            Assert.True(AY_Facebook.IsConnected());
            Assert.Equal(expected, GameApp.player.TopLevel);
            Assert.Equal(expected, AY_Data.GetInt("apprecorder", "Level"));
            Assert.Equal(expected.ToString(), CloudRecords.Read(FacebookSdk.LocalUserId)["Level"]);
        }
        finally
        {
            CloseDialogs("FBSuccessDialog", "DataSyncDialog", "SettingDialog");
            FBHelper.DisConnectFB();
        }
    }

    [Fact]
    public void InviteAsksToSignInFirstThenOpensTheInviteDialog()
    {
        FBHelper.DisConnectFB();
        game.Prefab<FBDialog>("BtnConnectFB");
        FBHelper.ShowInviteDlg();
        game.Frames(2);
        try
        {
            Assert.Null(game.Views.GetDialog("InviteDialog"));
            SocialKit.Click(game, game.Views.GetDialog("FBDialog"), "BtnConnectFB");
            game.RunUntil(() => game.Views.GetDialog("FBSuccessDialog") != null, 120);
            Assert.True(AY_Facebook.IsConnected());
            CloseDialogs("FBSuccessDialog");

            FBHelper.ShowInviteDlg();
            game.Frames(2);
            Assert.NotNull(game.Views.GetDialog("InviteDialog"));
            Assert.Null(game.Views.GetDialog("FBDialog"));
        }
        finally
        {
            CloseDialogs("InviteDialog", "FBSuccessDialog", "FBDialog");
            FBHelper.DisConnectFB();
        }
    }

    [Fact]
    public void FacebookShareOpensTheAppLinkAndPaysTheShareGift()
    {
        GameApp.player.SetMeData("apprecorder", RecordKey.FBShareOnce, false, true);
        int coins = GoodsManager.coinCount;
        int gift = AY_Data.GetInt("appparams", "sa_gift_hint");
        int from = game.Log.Count;
        MoreHintDialog dialog = game.OpenDialog<MoreHintDialog>(null, "BtnShareF");
        try
        {
            Assert.True(dialog.FBSharebtn.activeSelf);
            SocialKit.Click(game, dialog, "BtnShareF");
            game.RunUntil(() => GoodsManager.coinCount == coins + gift && !dialog.FBSharebtn.activeSelf, 180);
            Assert.True(SocialKit.Logged(game, from, "OpenURL: https://www.facebook.com/sharer/sharer.php?u="
                + Uri.EscapeDataString("https://play.google.com/store/apps/details?id=com.example.wordpuzzle")));
            Assert.True(GameApp.player.GetMeData<bool>("apprecorder", RecordKey.FBShareOnce));
        }
        finally
        {
            SocialKit.Close(game, dialog);
        }
    }

    [Theory]
    [InlineData(4, false, false, false, false, false)]
    [InlineData(5, false, false, false, false, true)]
    [InlineData(9, false, true, false, false, false)]
    [InlineData(9, false, false, true, false, false)]
    [InlineData(1, false, false, false, true, true)]
    [InlineData(3, true, false, false, false, true)]
    [InlineData(4, true, false, false, false, false)]
    public void RatePromptFollowsThePackRulesUntilRatedOrMailed(int pack, bool onSublevel, bool rated, bool mailed, bool testFlag, bool shows)
    {
        AY_Data.SetBool("apprecorder", "HaveClickRate", rated, true);
        AY_Data.SetBool("apprecorder", "HaveClickEmailWithRate", mailed, true);
        GameApp.player._rate_test = testFlag;
        try
        {
            Assert.Equal(shows, RateHelper.RequireShowRate(pack, onSublevel));
            Assert.False(RateHelper.RequireShowRate(pack, onSublevel) && testFlag);
        }
        finally
        {
            GameApp.player._rate_test = false;
            AY_Data.SetBool("apprecorder", "HaveClickRate", false, true);
            AY_Data.SetBool("apprecorder", "HaveClickEmailWithRate", false, true);
        }
    }

    [Fact]
    public void RateButtonOpensTheStorePageAndEndsThePrompts()
    {
        AY_Data.SetBool("apprecorder", "HaveClickRate", false, true);
        Assert.True(RateHelper.RequireShowRate(9));
        int from = game.Log.Count;
        RateAppDialog dialog = game.OpenDialog<RateAppDialog>(null, "BtnToAppWin");
        SocialKit.Click(game, dialog, "BtnToAppWin");
        game.RunUntil(() => game.Views.GetDialog("RateAppDialog") == null, 120);
        Assert.True(SocialKit.Logged(game, from, "OpenURL: market://details?id=com.example.wordpuzzle"));
        Assert.False(RateHelper.RequireShowRate(9));
        AY_Data.SetBool("apprecorder", "HaveClickRate", false, true);
    }

    [Fact]
    public void QuestionnairePaysItsRewardOnceAnswered()
    {
        AY_Data.SetBool("apprecorder", "QuCmpl", false, true);
        Assert.True(RateHelper.RequireShowQuestionnaire(9));
        GameObject prefab = game.Prefab<QuestionnaireDialog>("BtnStart", "BtnNext");
        QuestionnaireDialog q = prefab.GetComponent<QuestionnaireDialog>();
        if (GameFixture.GetField<GameObject[]>(q, "m_QuestionItems").Length == 0)
        {
            GameObject item = new GameObject("Question1", typeof(RectTransform));
            item.transform.SetParent(prefab.transform, false);
            item.AddComponent<AY_ToggleGroup>();
            for (int i = 0; i < 3; i++)
            {
                new GameObject("Answer" + i, typeof(RectTransform), typeof(Toggle)).transform.SetParent(item.transform, false);
            }
            GameObject next = new GameObject("Next", typeof(RectTransform));
            GameObject nextOff = new GameObject("NextOff", typeof(RectTransform));
            next.transform.SetParent(prefab.transform, false);
            nextOff.transform.SetParent(prefab.transform, false);
            GameFixture.SetField(q, "m_QuestionItems", new[] { item });
            GameFixture.SetField(q, "m_BtnNextType", new[] { next, nextOff });
            GameFixture.GetField<GameObject>(q, "m_Bar").AddComponent<AY_ToggleGroup>();
        }
        int coins = GoodsManager.coinCount;
        int reward = AY_Data.GetInt("appparams", "qu_reward");
        QuestionnaireDialog dialog = game.OpenDialog<QuestionnaireDialog>(null);
        try
        {
            SocialKit.Click(game, dialog, "BtnStart");
            SocialKit.Click(game, dialog, "BtnNext");
            Assert.Equal(coins, GoodsManager.coinCount);
            SocialKit.Click(game, dialog.transform.Find("Question1/Answer1").GetComponent<Toggle>());
            SocialKit.Click(game, dialog, "BtnNext");
            Assert.Equal(coins + reward, GoodsManager.coinCount);
            Assert.False(RateHelper.RequireShowQuestionnaire(9));
        }
        finally
        {
            game.Frames(40);
            SocialKit.Close(game, dialog);
            AY_Data.SetBool("apprecorder", "QuCmpl", false, true);
        }
    }
}
