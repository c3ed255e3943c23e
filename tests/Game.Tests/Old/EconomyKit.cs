using System;
using System.Collections.Generic;
using System.Reflection;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers of the economy tests (shop, ads, rewards, tasks, redeem, mail, analytics).
/// </summary>
static class EconomyKit
{
    public static void SetCoins(int count)
    {
        AY_ItemMgr.SetItemCount(GoodsManager.COIN, count);
    }

    public static void Click(Component view, string button)
    {
        Transform t = view.transform.Find(button);
        Assert.True(t != null, button + " not in " + view.name);
        t.GetComponent<AY_Button>().onClick.Invoke();
    }
    /// <summary>
    /// The AY_Data store starting afresh for one category: its cache is dropped, so the next read
    /// loads the saved file, as after a restart.
    /// </summary>
    public static void ReloadCategory(string category)
    {
        FieldInfo f = typeof(AY_Data).GetField("categories", BindingFlags.Static | BindingFlags.NonPublic);
        ((System.Collections.IDictionary)f.GetValue(null)).Remove(category);
    }

    /// <summary>
    /// Runs frames at about real speed (so a server's answer comes before the game's timeout)
    /// until the alert dialog is up, then presses its OK button.
    /// </summary>
    public static string PressAlertOk(GameFixture game)
    {
        Func<bool> up = () => game.Views.GetDialog(AY_AlertDialog.VIEW_NAME) is AY_AlertDialog a && !a.closing;
        for (int i = 0; i < 600 && !up(); i++)
        {
            game.Frames(1);
            System.Threading.Thread.Sleep(15);
        }
        Assert.True(up(), "no alert");
        AY_AlertDialog alert = (AY_AlertDialog)game.Views.GetDialog(AY_AlertDialog.VIEW_NAME);
        string message = alert.m_MessageText.text;
        SocialKit.Click(game, alert, "BtnOK");
        game.Frames(2);
        return message;
    }
}
