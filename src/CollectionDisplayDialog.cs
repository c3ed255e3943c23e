/*
 * Shows the collection screen, with each picture drawn normally if collected and drawn with a
 * special material if not. On load it reads the saved collection record and turns each saved image
 * name into an integer key by searching CollectionManager.CollectionIdxDic for a matching value.
 * It then copies the sprite list from ResourcesManager and gathers the child Images of every
 * container into one flat list. Finally it gives each Image its sprite and material by position.
 * One flat index links the Image list, the sprite list, the dictionary keys and the collected ids,
 * so child order across the containers must match sprite order.
 */
using SYVORIX.UIFrame;
using RalbeVex.Public;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

///<summary>
///疯狂拼图模式收集展示界面
///</summary>

public class CollectionDisplayDialog : AY_DialogView
{
    [SerializeField] private Transform viewPort;
    [SerializeField] private Transform image;
    [SerializeField] private GameObject[] imageContainers;
    private ScrollRect scrollRect;
    [SerializeField] List<Sprite> collectionSprites = new List<Sprite>();
    private List<string> collectionImageNames;
    private List<Image> collectionImages = new List<Image>();
    public Material collectionMaterial;
    private const string collectionPath = "Assets/AAGame/Resources/GameSprite/CollectionImg";

    /// <summary>
    /// Replaced on each InitAllCollectionImages pass by the CollectionManager.CollectionIdxDic
    /// reference, so the empty dictionary created here is only a placeholder until then.
    /// </summary>
    public Dictionary<int, string> dic = new Dictionary<int, string>();
    //已经解锁的图片
    private List<Sprite> collectionSpriteList = new List<Sprite>();
    //收集过的图片ids
    private List<int> collectionCollectedIds = new List<int>();

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Ids are resolved before sprites are loaded, because SetCollectionImageStates, reached
        // through LoadCollectionSprites, reads collectionCollectedIds.
        SetAllCollectionImageState();
    }
    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
    }
    public override void OnExitBegin()
    {
        base.OnExitBegin();
    }
    public override void OnUnload()
    {
        base.OnUnload();
    }

    //动态加载图片
    private void SetAllCollectionImageState()
    {
        InitAllCollectIds();
        LoadCollectionSprites();
    }

    private void InitAllCollectionImages()
    {
        // With no containers, collectionImages keeps its previous contents, which is empty on
        // first load, so nothing is assigned.
        if (imageContainers.Length <= 0)
        {
            return;
        }

        // Cleared first so that running this again, for example from the context menu, rebuilds
        // the list instead of appending a second copy.
        collectionImages.Clear();
        // The lists are flattened in container order: containers with 3 and 4 children give
        // indices 0–2 for the first container and 3–6 for the second.
        for (int j = 0; j < imageContainers.Length; j++)
        {
            for (int i = 0; i < imageContainers[j].transform.childCount; i++)
            {
                GameObject go = imageContainers[j].transform.GetChild(i).gameObject;
                Image image = go.GetComponent<Image>();
                collectionImages.Add(image);
            }
        }
        
        for(int i = 0;i<collectionImages.Count; i++)
        {
            dic = CollectionManager.CollectionIdxDic;
            // Here only indices that exist as dictionary keys receive a sprite;
            // SetCollectionImageStates afterwards assigns a sprite to every index.
            if (dic.ContainsKey(i))
            {
                collectionImages[i].sprite = collectionSprites[i];
            }
            
        }
    }

    private void InitAllCollectIds()
    {
        string value = AY_Data.GetString(SaveCategory.taskRecorder, "CollectionInfos", "n");
        // The "n" default means no record is saved; returning leaves collectionCollectedIds empty,
        // so every image gets the locked material.
        if (value.Equals("n"))
        {
            return;
        }
        collectionImageNames = CollectionManager.Instance.ParseCollectionInfo();
        foreach (string s in collectionImageNames)
        {

            // This is a reverse lookup by value. Names with no match are skipped, and if several
            // keys share a name, the first key in dictionary enumeration order is used.
            var q = from c in CollectionManager.CollectionIdxDic
                    where c.Value == s
                    select c.Key;

            if (q.Count() > 0)
            {
                collectionCollectedIds.Add(q.ElementAt(0));
            }
        }
    }

    private void SetCollectionImageStates()
    {
        for (int i = 0; i < collectionImages.Count; i++)
        {
            var item = collectionImages[i];
   
            item.sprite = collectionSprites[i];
            // A null material makes the Image use its default UI material; the player's test flag
            // shows every picture as collected.
            if (collectionCollectedIds.Contains(i) || GameApp.player._collection_test)
            {
                item.material = null;
            }
            else
            {
                item.material = collectionMaterial;
            }
        }
    }

    [ContextMenu("LoadCollectionSprites")]
    private void LoadCollectionSprites()
    {
        // ToList makes a new list, so this dialog holds its own list rather than the manager's
        // collection.
        collectionSprites = ResourcesManager.Instance.CollectionSprites.ToList();

        // The Images must be gathered before their states are set, because
        // SetCollectionImageStates iterates collectionImages.
        InitAllCollectionImages();
        SetCollectionImageStates();
    }

    private void SetAllCollectionImageSprites()
    {
        for(int i = 0; i<collectionImages.Count; i++)
        {
            collectionImages[i].sprite = collectionSprites[i];
        }
    }

    private void OnScrollChange(Vector2 pos)
    {
        
    }

    [ContextMenu("Test")]
    private void Test()
    {
        CollectionManager.Instance.GetWordSingular();
    }
}
