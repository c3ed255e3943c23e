/*
 * Swipes CAT in level 1 and checks that its picture is collected once. The collected dialog names
 * and shows it, the collection display keeps a material on every picture but that one, and a swipe
 * in a replay opens no dialog and leaves the stored list unchanged.
 */
using System.Collections.Generic;
using RalbeVex.Public;
using TMPro;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A collection word swiped in a level collects its picture once, and the collection shows
/// it unlocked.
/// </summary>
[Collection("Game")]
public class CollectionTests
{
    readonly GameFixture game;

    public CollectionTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void CollectionWordIsCollectedOnceAndShownUnlocked()
    {
        game.Home();
        // Resets the stored collection info, so that after the swipe the parsed list holds "cat"
        // alone, whatever earlier tests collected.
        AY_Data.SetString("taskrecorder", "CollectionInfos", "n");
        GameApp.player._collection_test = false;
        game.Play(1);
        // The dialog closes itself once its animation has played.
        PlayerInput.Do("swipe CAT");
        // Frames run only until the dialog appears, so its text and image are read before it
        // closes itself.
        game.RunUntil(() => game.View<CollectionDialog>() != null);
        Assert.Equal(new List<string> { "cat" }, CollectionManager.Instance.ParseCollectionInfo());
        CollectionDialog collected = game.View<CollectionDialog>();
        Assert.Equal("Cat", GameFixture.GetField<TextMeshProUGUI>(collected, "m_BrandText").text);
        Assert.Equal("cat", GameFixture.GetField<Image>(collected, "m_CollectionImg").sprite.name);

        // Lets the collected dialog finish and close before the collection button is tapped.
        PlayerInput.Settle();
        game.Do("tap btn_Collection");
        Image[] pictures = game.View<CollectionDisplayDialog>().GetComponentsInChildren<Image>();
        Assert.Equal(ResourcesManager.Instance.CollectionSprites.Length, pictures.Length);
        for (int i = 0; i < pictures.Length; i++)
        {
            Assert.Same(ResourcesManager.Instance.CollectionSprites[i], pictures[i].sprite);
            // Pictures follow CollectionIdxDic's order; only the collected "cat" is drawn without
            // a material.
            Assert.Equal(CollectionManager.CollectionIdxDic[i] != "cat", pictures[i].material != null);
        }

        game.Play(1);
        game.Do("swipe CAT");
        // The word is already collected, so the second swipe opens no dialog.
        Assert.Null(game.View<CollectionDialog>());
        Assert.Equal(new List<string> { "cat" }, CollectionManager.Instance.ParseCollectionInfo());
    }
}
