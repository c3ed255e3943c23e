using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using RalbeVex.Public;
using SimpleJSON;
using Xunit;

[Collection("Game")]
public class AnalyticsTests
{
    readonly GameFixture game;

    public AnalyticsTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void EventIsSignedAndWrittenByTheUploader()
    {
        AY_GTA.TrackeventButtonClick("btn_EconomyTest", "ShopDialog");

        string line = File.ReadAllLines(Path.Combine(game.DataPath, "gta_events.jsonl")).Last();
        JSONNode written = JSONNode.Parse(line);
        JSONNode evt = written["event"];
        Assert.Equal("btn_click", evt["e"].Value);
        Assert.Equal("btn_EconomyTest", evt["v1"].Value);

        StringBuilder signed = new StringBuilder();
        foreach (string key in new[] { "aid", "did", "st" })
        {
            if (written["base"][key] != null)
            {
                signed.Append(written["base"][key].Value);
            }
        }
        foreach (string key in evt.Keys)
        {
            if (key != "s")
            {
                signed.Append(evt[key].Value);
            }
        }
        byte[] md5 = MD5.HashData(Encoding.UTF8.GetBytes(signed.ToString()));
        Assert.Equal(string.Concat(md5.Select(b => b.ToString("x2"))), evt["s"].Value);
    }
}
