/*
 * Opens the shop and checks the popup_view event this writes. Only lines added to gta_events.jsonl
 * after the test starts are read, and the last popup_view among them is taken. Its s field must
 * equal the lowercase hex MD5 of a string the test rebuilds.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;
using Xunit;

/// <summary>
/// AY_GTA builds and signs an event and hands it to the uploader, which writes it as a
/// line of gta_events.jsonl in the data folder.
/// </summary>
[Collection("Game")]
public class AnalyticsTests
{
    readonly GameFixture game;

    public AnalyticsTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void OpeningTheShopWritesASignedPopupEvent()
    {
        game.Home();
        string file = Path.Combine(game.DataPath, "gta_events.jsonl");
        int lines = File.ReadAllLines(file).Length;

        game.Do("tap btn_Shop");
        JSONNode written = File.ReadAllLines(file).Skip(lines).Select(l => JSONNode.Parse(l)).Last(l => l["event"]["e"].Value == "popup_view");
        JSONNode evt = written["event"];
        Assert.Equal("ShopDialog", evt["v1"].Value);

        // The string is base aid, did and st, where a missing field adds nothing. Then comes each
        // event value in the order evt.Keys yields them, with s itself left out.
        StringBuilder signed = new StringBuilder();
        foreach (string key in new[] { "aid", "did", "st" })
        {
            signed.Append(written["base"][key] != null ? written["base"][key].Value : string.Empty);
        }
        foreach (string key in evt.Keys)
        {
            signed.Append(key == "s" ? string.Empty : evt[key].Value);
        }
        byte[] md5 = MD5.HashData(Encoding.UTF8.GetBytes(signed.ToString()));
        Assert.Equal(string.Concat(md5.Select(b => b.ToString("x2"))), evt["s"].Value);
    }
}
