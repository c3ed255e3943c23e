/*
 * Tests Facebook sign-in, cloud sync, the leaderboard, invites, sharing and the rate and
 * questionnaire prompts. Sign-in uses FacebookSdk.LocalUserId, and CloudRecords holds that user's
 * cloud record. Each Facebook test disconnects first, so the sign-in dialog appears, and
 * disconnects again at the end. The prompts read flags in the "apprecorder" records, which the
 * tests reset in finally blocks. Tests that check opened URLs note game.Log.Count before acting
 * and search only the lines added after it.
 */
using System.Collections.Generic;
using System.Linq;
using CloudSave;
using Facebook;
using RalbeVex.Public;
using Xunit;

/// <summary>
/// Facebook sign-in, cloud sync, the leaderboard and invite. Sharing, the rating
/// prompts and the questionnaire.
/// </summary>
[Collection("Game")]
public class SocialTests
{
    readonly GameFixture game;

    public SocialTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void LeaderBoardAsksToSignInThenShowsThePlayersLevel()
    {
        game.Home();
        // Signed out, the leaderboard must show the sign-in dialog before its own screen.
        FBHelper.DisConnectFB();
        GameCheat.ExecuteCheatCode("gotolevel7");
        // An empty cloud record gives sign-in no level to bring down, so the level 7 set by the
        // cheat stays.
        CloudRecords.Write(FacebookSdk.LocalUserId, new Dictionary<string, string>());

        game.Do("tap btn_LeaderBoard");
        Assert.NotNull(game.View<FBDialog>());
        Assert.Null(game.View<LeaderBoardScreen>());

        game.Do("tap btn_ConnectFB");
        Assert.True(AY_Facebook.IsConnected());
        // The player line is the user id, two spaces, then "Level" and the top level.
        Assert.Equal(FacebookSdk.LocalUserId + "  Level 7", game.View<LeaderBoardScreen>().PlayerText.text);
        FBHelper.DisConnectFB();
    }

    /// <summary>
    /// Row 1: local 4 and cloud 12 give 12, pulled down. Row 2: local 15 and cloud 6 give 15,
    /// pushed up. Either way, the player, the saved record and the cloud all end at the higher
    /// level.
    /// </summary>
    [Theory]
    [InlineData(4, 12, 12)]
    [InlineData(15, 6, 15)]
    public void DataSyncKeepsTheHigherLevelHereAndInTheCloud(int local, int remote, int expected)
    {
        game.Home();
        FBHelper.DisConnectFB();
        GameCheat.ExecuteCheatCode("gotolevel" + local);
        CloudRecords.Write(FacebookSdk.LocalUserId, new Dictionary<string, string> { { "Level", remote.ToString() } });

        game.Do("tap btn_DataSync", "tap btn_ConnectFB");
        Assert.True(AY_Facebook.IsConnected());
        Assert.Equal(expected, GameApp.player.TopLevel);
        Assert.Equal(expected, AY_Data.GetInt("apprecorder", "Level"));
        Assert.Equal(expected.ToString(), CloudRecords.Read(FacebookSdk.LocalUserId)["Level"]);
        FBHelper.DisConnectFB();
    }

    /// <summary>
    /// No view of the game asks for the invite; FBHelper.ShowInviteDlg is its entry.
    /// </summary>
    [Fact]
    public void InviteAsksToSignInFirstThenOpensTheInviteDialog()
    {
        game.Home();
        FBHelper.DisConnectFB();
        // Called directly. While signed out, the invite dialog stays closed after Settle until
        // sign-in.
        FBHelper.ShowInviteDlg();
        PlayerInput.Settle();
        Assert.Null(game.View<InviteDialog>());

        game.Do("tap btn_ConnectFB");
        Assert.NotNull(game.View<InviteDialog>());
        FBHelper.DisConnectFB();
    }

    [Fact]
    public void ShareForHintsOpensTheAppLinkAndPaysItsGiftOnce()
    {
        game.Level(1);
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);
        // Clears the share-once record, so the share gift is due again.
        GameApp.player.SetMeData("apprecorder", RecordKey.FBShareOnce, false, true);
        // Only log lines written after this point are searched, so URLs opened by earlier tests
        // can't match.
        int from = game.Log.Count;

        game.Do("tap btn_MainLevel", "tap btn_Hint", "tap btn_ShareF");
        // Sharing opens the Facebook sharer with the URL-encoded store page as its u parameter.
        Assert.Contains("Log: OpenURL: https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3Dcom.example.wordpuzzle", game.Log.Skip(from));
        // The gift is 10 coins, counted from 0.
        Assert.Equal(10, GoodsManager.coinCount);
        // After sharing, the button is gone. PlayerInput.Do reports a missing control as a message
        // rather than throwing.
        Assert.Equal("no control named btn_ShareF", PlayerInput.Do("tap btn_ShareF"));

        game.Do("tap btn_CloseDialog", "tap btn_Hint");
        // Reopening the hint dialog keeps the share button hidden, so the gift is paid only once.
        Assert.False(game.View<MoreHintDialog>().FBSharebtn.activeSelf);
    }

    /// <summary>
    /// The level list of pack 5, the last, offers it once every level is played.
    /// </summary>
    [Fact]
    public void QuestionnairePaysItsRewardWhenAnsweredAndItsRateButtonEndsThePrompts()
    {
        game.Home();
        // Level 41 puts every level behind the player. All tutorials are marked seen, so none
        // covers the dialogs.
        GameCheat.ExecuteCheatCode("gotolevel41");
        GameFixture.SeeTutorials(true);
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);
        // Clears the questionnaire and rate records, so the questionnaire is due and its rate
        // button can be tested.
        AY_Data.SetBool("eventrecorder", "ShowQuestionareDialog", false, true);
        AY_Data.SetBool("apprecorder", "QuCmpl", false, true);
        AY_Data.SetBool("apprecorder", "HaveClickRate", false, true);
        int from = game.Log.Count;
        try
        {
            game.Do("tap btn_MainLevel", "tap Grove");
            Assert.NotNull(game.View<QuestionnaireDialog>());

            // Start and two Nexts reach the first question.
            game.Do("tap btn_Start", "tap btn_Next", "tap btn_Next");
            Assert.True(game.View<QuestionnaireDialog>().transform.Find("m_QuestionObject/Question1").gameObject.activeSelf);
            // Three answers, each followed by Next. After the last one, the reward of 100 coins is
            // paid from 0.
            game.Do("tap Answer2", "tap btn_Next", "tap Answer1", "tap btn_Next", "tap Answer3", "tap btn_Next");
            Assert.Equal(100, GoodsManager.coinCount);
            // A completed questionnaire is no longer due, even for pack 9.
            Assert.False(RateHelper.RequireShowQuestionnaire(9));

            game.Do("tap btn_Rate");
            Assert.Contains("Log: OpenURL: market://details?id=com.example.wordpuzzle", game.Log.Skip(from));
            // Tapping rate opens the store page and ends the rate prompts.
            Assert.False(RateHelper.RequireShowRate(9));
        }
        finally
        {
            AY_Data.SetBool("apprecorder", "QuCmpl", false, true);
            AY_Data.SetBool("apprecorder", "HaveClickRate", false, true);
        }
    }

    /// <summary>
    /// Pack 1's win dialog offers the rate button only as the rate prompt's rules say: not there,
    /// but where a tester's "rate" cheat asks for the prompt.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PackWinOffersTheRateButtonOnlyWhereTheRatePromptIsDue(bool tester)
    {
        // Clears the rated flag, so only the prompt's pack rules decide.
        AY_Data.SetBool("apprecorder", "HaveClickRate", false, true);
        game.Play(5);
        // The test flag is turned off after Play, so in the tester row only the "rate" cheat can
        // ask for the prompt.
        GameApp.player._rate_test = false;
        if (tester)
        {
            GameCheat.ExecuteCheatCode("rate");
        }
        // These two words finish level 5 and open the win dialog.
        game.Do("swipe ADD", "swipe DAD");
        WinMainLevelDialog win = game.View<WinMainLevelDialog>();
        Assert.Equal(tester, GameFixture.GetField<UnityEngine.GameObject>(win, "m_RateBtn").activeSelf);
    }

    /// <summary>
    /// The rows show the rules. Packs 4 and 9 do not prompt, while 5 does. Having rated or mailed
    /// stops the prompt. On a sublevel, pack 3 prompts but pack 4 does not. The test flag prompts
    /// even on pack 1.
    /// </summary>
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
            // Whatever the answer, the call also clears the test flag, as checked next.
            Assert.Equal(shows, RateHelper.RequireShowRate(pack, onSublevel));
            // The test flag answers once.
            Assert.False(GameApp.player._rate_test);
        }
        finally
        {
            GameApp.player._rate_test = false;
            AY_Data.SetBool("apprecorder", "HaveClickRate", false, true);
            AY_Data.SetBool("apprecorder", "HaveClickEmailWithRate", false, true);
        }
    }
}
