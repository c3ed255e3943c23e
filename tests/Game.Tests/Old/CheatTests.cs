using System;
using RalbeVex.Public;
using UnityEngine.Events;
using Xunit;

[Collection("Game")]
public class CheatTests : IDisposable
{
    readonly GameFixture game;

    public CheatTests(GameFixture game)
    {
        this.game = game;
    }

    public void Dispose()
    {
        game.Views.CloseAllDialog();
        game.Frames(2);
    }

    [Fact]
    public void GotoLevelMovesThePlayerToThatLevel()
    {
        GameCheat.ExecuteCheatCode("gotolevel5");
        Assert.Equal(5, GameApp.player.TopLevel);
        Assert.Equal(5, GameApp.player.SelectedLevel);
        Assert.Equal(5, AY_Data.GetInt("apprecorder", "Level", 0));
    }

    [Theory]
    [InlineData("sandbox 7", 7)]
    [InlineData("123SANDBOX 7!!", 7)]
    [InlineData("sandbox", 1)]
    [InlineData("sandbox x,8", 8)]
    [InlineData("sandbox 9-4", 4)]
    [InlineData("sandbox -3", -3)]
    [InlineData("sandbox -5--2", -5)]
    public void BackDoorParsesCommandAndIntArguments(string command, int value)
    {
        AY_Data.SetInt("sys", "sandbox", 0);
        Assert.True(AY_Backdoor.DealCommand(command));
        Assert.Equal(value, AY_Data.GetInt("sys", "sandbox", 0));
    }

    [Fact]
    public void BackDoorRejectsUnknownCommand()
    {
        Assert.False(AY_Backdoor.DealCommand("sandboxes 1"));
    }

    [Fact]
    public void BuyFreeDoesNotMakePurchasesFree()
    {
        int coins = GoodsManager.coinCount;
        int result = -1;
        int buyId = 0;
        UnityAction<int, int, string, int> onResult = (r, id, goods, count) => { result = r; buyId = id; };
        GoodsManager.onBuyResult.AddListener(onResult);
        try
        {
            Assert.True(AY_Backdoor.DealCommand("buyfree"));
            GoodsManager.BuyCoin("pkg_coin_1", true);
            game.RunUntil(() => result >= 0);
            Assert.Equal((int)BuyCoinResult.Fail, result);
            Assert.Equal(coins, GoodsManager.coinCount);
        }
        finally
        {
            GoodsManager.onBuyResult.RemoveListener(onResult);
            GoodsManager.CancelBuy(buyId);
            AY_Backdoor.DealCommand("buyfreeclose");
        }
    }
}
