using System;
using RalbeVex.Public;
using ShareServer;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The SDK's mail calls on the running game, started as the host starts it: the unread mails, one
/// read (its actions applied), a remote inbox taken in and its mail read, and a mail id that
/// doesn't exist.
/// </summary>
public static class MailExample
{
    public static int Main()
    {
        LocalShareServer server = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_WWW_URL_MAP")))
        {
            server = LocalShareServer.Start();
            Environment.SetEnvironmentVariable("UNITY_WWW_URL_MAP", "https://share.example/=" + server.Url);
        }
        Scene.Load();
        PlayerInput.Settle();

        Console.WriteLine("unread mails:");
        foreach (AY_MailData mail in AY_Mail.GetAllUnreadMail())
        {
            Console.WriteLine("  " + mail.mailSource + " " + mail.mailId + ": " + mail.title + " - " + mail.message);
        }
        Read(MailSource.Local, "welcome_gift");

        JSONNode inbox = JSONNode.Parse("[{\"id\":\"support_1\",\"type\":\"support\",\"title\":\"Sorry!\",\"message\":\"Here are 100 coins for the trouble.\","
            + "\"actions\":[{\"action\":\"get_item\",\"item_name\":\"coin\",\"value\":100}]}]");
        AY_Mail.UpdateRemoteMail(inbox);
        AY_MailData remote = AY_Mail.GetMailData(MailSource.Remote, "support_1");
        Console.WriteLine("remote inbox taken: " + remote.mailId + ": " + remote.title + " - " + remote.message);
        Read(MailSource.Remote, "support_1");

        Console.WriteLine("mail no_such_mail: " + (AY_Mail.GetMailData(MailSource.Local, "no_such_mail") == null ? "none" : "found"));
        Read(MailSource.Local, "no_such_mail");
        Console.Write(PlayerInput.Describe());

        EngineLoop.SetApplicationFocus(false);
        if (server != null)
        {
            server.Dispose();
        }
        return 0;
    }

    static void Read(MailSource source, string mailId)
    {
        int before = GoodsManager.coinCount;
        AY_Mail.ReadMail(source, mailId, null);
        PlayerInput.Settle();
        Console.WriteLine("read " + mailId + ": coins " + before + " -> " + GoodsManager.coinCount);
    }
}
