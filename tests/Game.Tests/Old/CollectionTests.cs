using System.Collections.Generic;
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class CollectionTests
{
    readonly GameFixture game;

    public CollectionTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void FoundCollectionWordIsCollectedOnceAndShownUnlocked()
    {
        AY_Data.SetString("taskrecorder", "CollectionInfos", "n");
        GameApp.player._collection_test = false;
        CollectionManager collections = CollectionManager.Instance;

        Assert.True(collections.IsCollectionWord("CATS"));
        Assert.Equal("cat", collections.GetWordSingular());
        Assert.False(collections.IsCollectionWord("cat"));
        Assert.False(collections.IsCollectionWord("dog"));
        Assert.Equal(new List<string> { "cat" }, collections.ParseCollectionInfo());

        GameObject prefab = GameFixture.BlankPrefab<CollectionDisplayDialog>();
        GameObject container = new GameObject("Images", typeof(RectTransform));
        container.transform.SetParent(prefab.transform, false);
        int count = ResourcesManager.Instance.CollectionSprites.Length;
        for (int i = 0; i < count; i++)
        {
            new GameObject("Image" + i, typeof(RectTransform), typeof(Image)).transform.SetParent(container.transform, false);
        }
        Material locked = new Material((Shader)null);
        CollectionDisplayDialog component = prefab.GetComponent<CollectionDisplayDialog>();
        GameFixture.SetField(component, "imageContainers", new GameObject[] { container });
        component.collectionMaterial = locked;
        game.RegisterPrefabs(prefab);

        game.Views.PopupDialogByDef("CollectionDisplayDialog");
        game.Frames(2);
        try
        {
            Image[] images = game.Views.GetDialog("CollectionDisplayDialog").transform.Find("Images").GetComponentsInChildren<Image>(true);
            Assert.Contains("cat", CollectionManager.CollectionIdxDic.Values);
            foreach (KeyValuePair<int, string> pair in CollectionManager.CollectionIdxDic)
            {
                Image image = images[pair.Key];
                Assert.Same(ResourcesManager.Instance.CollectionSprites[pair.Key], image.sprite);
                Assert.Same(pair.Value == "cat" ? null : locked, image.material);
            }
        }
        finally
        {
            game.Views.CloseAllDialog();
            game.Frames(2);
        }
    }
}
