/*
 * Reads mails through AY_Mail and checks their rewards. The welcome mail pays 50 coins, and the
 * example program is run as its own process on a fresh folder. Local mails are kept only inside
 * their date window after a focus loss and return, and the remote inbox adds support mails once.
 * Month card purchases produce result codes and daily reward mails counted from the card's effect
 * and last gain dates. Coins are set to 0 before each read, so the asserted totals are each mail's
 * reward.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Local and remote mails, reading a mail applies its actions, and the month card's daily
/// reward mails. No view of the game lists mails, so they are read through AY_Mail, as the example
/// program (examples/Mail) reads them.
/// </summary>
[Collection("Game")]
public class MailTests
{
    /// <summary>
    /// Grants 30 coins; remote inbox entries carry it as a JSON array, and local mails carry it as
    /// an escaped string.
    /// </summary>
    const string GetCoins = "[{\"action\":\"get_item\",\"item_name\":\"coin\",\"value\":30}]";

    readonly GameFixture game;

    public MailTests(GameFixture game)
    {
        this.game = game;
    }

    static string Mail(string id, int from, int to)
    {
        // Dates are UTC seconds as from AY_Utils.GetUtcDtSec; the actions value is a JSON string,
        // so its quotes are escaped.
        return "{\"mailId\":\"" + id + "\",\"title\":\"t\",\"message\":\"m\",\"effectiveDate\":" + from + ",\"expiredDate\":" + to
            + ",\"actions\":\"" + GetCoins.Replace("\"", "\\\"") + "\"}";
    }

    /// <summary>
    /// The player leaves the game and comes back, which refreshes the mails.
    /// </summary>
    static void LeaveAndReturn()
    {
        // Losing focus and then regaining it is what triggers the refresh.
        EngineLoop.SetApplicationFocus(false);
        EngineLoop.SetApplicationFocus(true);
    }

    [Fact]
    public void WelcomeMailOfTheStartPaysItsCoinsWhenRead()
    {
        game.Home();
        // Starting from 0, so the 50 asserted below is the welcome mail's reward alone.
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);
        AY_MailData welcome = AY_Mail.GetAllUnreadMail().Find(m => m.mailId == "welcome_gift");
        Assert.NotNull(welcome);

        AY_Mail.ReadMail(welcome, null);
        Assert.Equal(50, GoodsManager.coinCount);
        Assert.DoesNotContain(AY_Mail.GetAllUnreadMail(), m => m.mailId == "welcome_gift");
    }

    [Fact]
    public void ExampleReadsTheWelcomeMailAndARemoteOneAndNoneOfAnUnknownId()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-mail-" + Guid.NewGuid().ToString("N"));
        // The child inherits this process's environment; removing UNITY_WWW_URL_MAP keeps it off
        // the fixture's server mapping.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(MailExample).Assembly.Location + "\"");
        start.RedirectStandardOutput = true;
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = data;
        start.Environment.Remove("UNITY_WWW_URL_MAP");
        try
        {
            using (Process example = Process.Start(start))
            {
                // Output is read to the end before waiting, so the child cannot block on a full
                // output pipe.
                string output = example.StandardOutput.ReadToEnd();
                example.WaitForExit();
                Assert.Contains("read welcome_gift: coins 0 -> 50", output);
                Assert.Contains("read support_1: coins 50 -> 150", output);
                // The example asks for an unknown mail id and prints this error alert.
                Assert.Contains("\"Error\" \"Please contact us to fix it.\"", output);
            }
        }
        finally
        {
            // Deleted even when an assertion fails.
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void LocalMailArrivesOnlyInsideItsDateWindow()
    {
        game.Home();
        int now = AY_Utils.GetUtcDtSec();
        // Windows around now: -60 to +3600 s is open, -7200 to -3600 s has expired, and +3600 to
        // +7200 s has not started yet.
        GameFixture.SetField(typeof(AY_Mail), "localMailDatasTextAsset", new TextAsset("{\"localMailList\":[" + Mail("mail_now", now - 60, now + 3600) + ","
            + Mail("mail_expired", now - 7200, now - 3600) + "," + Mail("mail_future", now + 3600, now + 7200) + "]}"));
        try
        {
            LeaveAndReturn();
        }
        finally
        {
            // Cleared even if the refresh throws, so later refreshes do not read these test mails.
            GameFixture.SetField(typeof(AY_Mail), "localMailDatasTextAsset", null);
        }
        Assert.NotNull(AY_Mail.GetMailData(MailSource.Local, "mail_now"));
        Assert.Null(AY_Mail.GetMailData(MailSource.Local, "mail_expired"));
        Assert.Null(AY_Mail.GetMailData(MailSource.Local, "mail_future"));
    }

    [Fact]
    public void RemoteInboxAddsEachSupportMailOnceAndReadingAppliesItsActions()
    {
        game.Home();
        JSONNode inbox = JSONNode.Parse("[{\"id\":\"r1\",\"type\":\"support\",\"title\":\"t\",\"message\":\"m\",\"actions\":" + GetCoins + "},"
            + "{\"id\":\"r2\",\"type\":\"news\",\"title\":\"t\",\"message\":\"m\",\"actions\":" + GetCoins + "}]");
        AY_Mail.UpdateRemoteMail(inbox);
        // The same inbox is applied twice, yet r1 must appear once; r2, of type "news", is not
        // added at all.
        AY_Mail.UpdateRemoteMail(inbox);
        Assert.Single(AY_Mail.MailDatas.remoteMailList.FindAll(m => m.mailId == "r1"));
        Assert.Null(AY_Mail.GetMailData(MailSource.Remote, "r2"));

        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);
        AY_Mail.ReadMail(MailSource.Remote, "r1", null);
        Assert.Equal(30, GoodsManager.coinCount);
    }

    [Fact]
    public void PaidMonthCardMailsOneRewardADayUntilItsLastDayAndCannotBeBoughtTwice()
    {
        game.Home();
        // -1 marks that no result has arrived yet; the callback overwrites it, and RunUntil waits
        // up to 30 frames.
        int ret = -1;
        AY_MonthCard.PurchaseMonthCard("pkg_monthcard", r => ret = r);
        game.RunUntil(() => ret != -1, 30);
        Assert.Equal(1, ret);
        // Before the store marks it paid, the purchase returns 1 and the card has no reward days.
        Assert.Equal(0, AY_MonthCard.GetRewardRemainDays("pkg_monthcard"));

        // Once paid, the purchase returns 0, leaves 29 reward days and mails one reward at once.
        Billing.Store.MarkPaid("pkg_monthcard");
        ret = -1;
        AY_MonthCard.PurchaseMonthCard("pkg_monthcard", r => ret = r);
        game.RunUntil(() => ret != -1, 30);
        Assert.Equal(0, ret);
        Assert.Equal(29, AY_MonthCard.GetRewardRemainDays("pkg_monthcard"));
        List<AY_MailData> mails = AY_Mail.GetAllUnreadMail().FindAll(m => m.mailSource == MailSource.MonthCard);
        Assert.Single(mails);
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, 0);
        AY_Mail.ReadMail(mails[0], null);
        Assert.Equal(100, GoodsManager.coinCount);
        AY_MonthCard.PurchaseMonthCard("pkg_monthcard", r => ret = r);
        // A purchase while the card is active returns 6 during the call itself, with no frames
        // run.
        Assert.Equal(6, ret);

        // Bought three days ago and mailed that day.
        AY_MonthCardData card = GameFixture.GetField<AY_MonthCardDatas>(typeof(AY_MonthCard), "monthCardDatas").monthCardDatasList.Find(c => c.iapKey == "pkg_monthcard");
        // 86400 seconds a day: the card now dates from three days ago, which mails 3 more rewards
        // and leaves 29 - 3 = 26 days.
        card.effectDateSec -= 3 * 86400;
        card.lastGainDateSec = card.effectDateSec;
        LeaveAndReturn();
        Assert.Equal(3, AY_Mail.GetAllUnreadMail().FindAll(m => m.mailSource == MailSource.MonthCard).Count);
        Assert.Equal(26, AY_MonthCard.GetRewardRemainDays("pkg_monthcard"));

        // Bought forty days ago and mailed that day: mails up to its thirtieth day, and it can be bought again.
        card.effectDateSec -= 37 * 86400;
        // Another 37 days makes 40 in all. Rewards stop at the thirtieth day, so 29 unread mails
        // are added to the 3 still unread, 0 days remain, and buying again returns 1.
        card.lastGainDateSec = card.effectDateSec;
        LeaveAndReturn();
        Assert.Equal(3 + 29, AY_Mail.GetAllUnreadMail().FindAll(m => m.mailSource == MailSource.MonthCard).Count);
        Assert.Equal(0, AY_MonthCard.GetRewardRemainDays("pkg_monthcard"));
        ret = -1;
        AY_MonthCard.PurchaseMonthCard("pkg_monthcard", r => ret = r);
        game.RunUntil(() => ret != -1, 30);
        Assert.Equal(1, ret);
    }
}
