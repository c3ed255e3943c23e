using System;
using System.Collections.Generic;
using System.Reflection;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class MailTests
{
    readonly GameFixture game;

    public MailTests(GameFixture game)
    {
        this.game = game;
    }

    static string Mail(string id, int from, int to)
    {
        return "{\"mailId\":\"" + id + "\",\"title\":\"t\",\"message\":\"m\",\"effectiveDate\":" + from + ",\"expiredDate\":" + to
            + ",\"actions\":\"[{\\\"action\\\":\\\"get_item\\\",\\\"item_name\\\":\\\"coin\\\",\\\"value\\\":30}]\"}";
    }

    [Fact]
    public void LocalMailArrivesOnlyInsideItsDateWindowAndReadingItGivesItsItems()
    {
        int now = AY_Utils.GetUtcDtSec();
        FieldInfo resource = typeof(AY_Mail).GetField("localMailDatasTextAsset", BindingFlags.Static | BindingFlags.NonPublic);
        resource.SetValue(null, new TextAsset("{\"localMailList\":[" + Mail("econ_now", now - 60, now + 3600) + ","
            + Mail("econ_expired", now - 7200, now - 3600) + "," + Mail("econ_future", now + 3600, now + 7200) + "]}"));
        try
        {
            EngineLoop.SetApplicationFocus(false);
            EngineLoop.SetApplicationFocus(true);
            game.Frames(5);
        }
        finally
        {
            resource.SetValue(null, null);
        }
        Assert.NotNull(AY_Mail.GetMailData(MailSource.Local, "econ_now"));
        Assert.Null(AY_Mail.GetMailData(MailSource.Local, "econ_expired"));
        Assert.Null(AY_Mail.GetMailData(MailSource.Local, "econ_future"));

        EconomyKit.SetCoins(0);
        AY_Mail.ReadMail(MailSource.Local, "econ_now", null);
        Assert.Equal(30, GoodsManager.coinCount);
        Assert.DoesNotContain(AY_Mail.GetAllUnreadMail(), m => m.mailId == "econ_now");
    }

    [Fact]
    public void PaidMonthCardMailsTodaysRewardAndCannotBeBoughtTwice()
    {
        int ret = -1;
        AY_MonthCard.PurchaseMonthCard("pkg_monthcard", r => ret = r);
        game.RunUntil(() => ret != -1, 30);
        Assert.Equal(1, ret);
        Assert.Equal(0, AY_MonthCard.GetRewardRemainDays("pkg_monthcard"));

        Billing.Store.MarkPaid("pkg_monthcard");
        ret = -1;
        AY_MonthCard.PurchaseMonthCard("pkg_monthcard", r => ret = r);
        game.RunUntil(() => ret != -1, 30);
        Assert.Equal(0, ret);
        Assert.Equal(29, AY_MonthCard.GetRewardRemainDays("pkg_monthcard"));
        AY_MailData mail = AY_Mail.GetAllUnreadMail().Find(m => m.mailSource == MailSource.MonthCard);
        EconomyKit.SetCoins(0);
        AY_Mail.ReadMail(mail, null);
        Assert.Equal(100, GoodsManager.coinCount);

        AY_MonthCard.PurchaseMonthCard("pkg_monthcard", r => ret = r);
        Assert.Equal(6, ret);
    }

    [Theory]
    [InlineData(3, 4, 26, false)]
    [InlineData(40, 30, 0, true)]
    public void MonthCardMailsOneRewardADayUntilItsLastDay(int daysAgo, int mails, int remainDays, bool allSent)
    {
        AY_MonthCardData card = new AY_MonthCardData("pkg_monthcard", "0", "coin", 100, 30);
        card.effectDateSec = AY_Utils.GetUtcDtSec(DateTime.Now.Date.AddDays(-daysAgo));

        List<AY_MailData> generated = card.GenerateRewardMail();

        Assert.Equal(mails, generated.Count);
        Assert.Equal(mails, new HashSet<string>(generated.ConvertAll(m => m.mailId)).Count);
        Assert.Contains("\"value\":100", generated[0].actions.Replace(" ", ""));
        Assert.Equal(remainDays, card.RewardRemainDays());
        Assert.Equal(allSent, card.AllRewardSent());
        Assert.Empty(card.GenerateRewardMail());
    }
}
