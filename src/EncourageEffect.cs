/*
 * Shows a random praise word on every text object in prefab, scaling each up from 0.4 and bending
 * its mesh, and stretches the background bar when bgObj is set. The bar length comes from the text
 * width stored by the previous Open, so the first showing hides every front piece. Close then
 * fades everything out and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class EncourageEffect : MonoBehaviour
{

    public List<GameObject> prefab;

    public readonly string[] encourageWords = new string[] {
        "Sweet!", "Marvelous!", "Amazing!","Fantastic!","Fabulous!","Cool!","Swell!","Good Job!","Great!","Neat!","Awesome!","Super!","Superb!","Dandy!","Well Done!","Excellent!","Nice!","Perfect!","Wonderful!"
    };

    /// <summary>
    /// Index of the previous word, which GetRandomIndex skips; with its default of 0, the first
    /// draw never picks the first word unless the field is set otherwise.
    /// </summary>
    public int lastIndex;

    private bool initialized;

    //带字的背景片段 用于延长
    public GameObject[] bgFronts = new GameObject[0];

    //用于多次出现覆盖效果
    public GameObject bgObj;
    public CanvasGroup bgCanvas;

    private float lastImgLenght;

    // Use this for initialization
    void Start()
    {
        Invoke("Open", 0.2f);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        // Stopping coroutines cancels a Close still waiting from an earlier call, so the new word
        // is not hidden early.
        StopAllCoroutines();
        bgCanvas.DOKill();
        bgCanvas.alpha = 1;
        int randomIndex = GetRandomIndex();

        if (bgObj != null)
        {
            if (lastImgLenght > 0)
            {
                // The bar width is the stored width plus 8, at a fixed height of 10; for example,
                // a width of 12 gives 20.
                bgObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(lastImgLenght + 8, 10);
                bgObj.transform.localScale = Vector3.one * 0.4f;
                bgObj.transform.DOScale(Vector3.one, 0.2f);

                // Front pieces 0 through showPicIndex are shown. A width of 16 passes the 14 test,
                // so pieces 0 to 4 appear; a width of 10 or less keeps the default of pieces 0 to
                // 2.
                int showPicIndex = 2;
                //显示前景
                if (lastImgLenght > 18)
                {
                    showPicIndex = 5;
                }
                else if (lastImgLenght > 14)
                {
                    showPicIndex = 4;
                }
                else if (lastImgLenght > 10)
                {
                    showPicIndex = 3;
                }

                for (int i = 0; i < bgFronts.Length; i++)
                {
                    var temp = bgFronts[i];
                    if (i <= showPicIndex)
                    {
                        temp.SetActive(true);
                        temp.GetComponent<Image>().DOFade(0.4f, 0.2f).From();
                    }
                    else
                    {
                        temp.SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < bgFronts.Length; i++)
                {
                    bgFronts[i].SetActive(false);
                }
            }

        }

        for (int i = 0; i < prefab.Count; i++)
        {
            var prf = prefab[i];
            // Turning the object off and on again re-runs its OnEnable handlers.
            prf.SetActive(false);
            prf.SetActive(true);
            prf.transform.DOKill();
            prf.transform.localScale = Vector3.one * 0.1f;

            var meshRenderer = prf.GetComponent<MeshRenderer>();
            // The factor lives on the shared material, so every renderer using it changes;
            // resetting it and killing its tweens stops a fade started by an earlier Close.
            meshRenderer.sharedMaterial.SetFloat("_GlobalMaskColorFactor", 1f);
            meshRenderer.sharedMaterial.DOKill();

            var modify = prf.GetComponent<MegaModifyObject>();
            var bend = prf.GetComponent<MegaBend>();
            var tmp = prf.GetComponent<TextMeshPro>();

            tmp.SetText(encourageWords[randomIndex]);
            tmp.SetVerticesDirty();
            // The text mesh is rebuilt first, so the modifier is reset to the new word's vertices
            // before the 15 degree bend is applied.
            modify.ResetMeshInfo();
            bend.angle = 15;
            modify.MeshUpdated();

            prf.transform.localScale = Vector3.one * 0.4f;
            prf.transform.DOScale(Vector3.one, 0.2f);

            //记录当前最长字母的长度
            lastImgLenght = tmp.preferredWidth;
        }

        StartCoroutine(Close());

    }

    int GetRandomIndex()
    {
        int index = Random.Range(0, encourageWords.Length);
        // Redraws until the index differs from the last one, so the word list needs at least two
        // entries or this loop never ends.
        while (index == lastIndex)
        {
            index = Random.Range(0, encourageWords.Length);
        }

        lastIndex = index;
        return index;
    }

    IEnumerator Close()
    {
        yield return new WaitForSeconds(0.6f);

        //反遮罩
        for (int i = 0; i < prefab.Count; i++)
        {
            var prf = prefab[i];
            var mr = prf.GetComponent<MeshRenderer>();
            // The factor tweens down to 0 over 0.3 seconds, then snaps back to 1 so the next
            // showing starts unmasked.
            mr.sharedMaterial.DOFloat(0, "_GlobalMaskColorFactor", 0.3f).OnComplete(() =>
            {
                mr.sharedMaterial.SetFloat("_GlobalMaskColorFactor", 1f);
            });
        }
        bgCanvas.DOFade(0, 0.3f);
        yield return new WaitForSeconds(0.3f);
        // Deactivating the object also ends this coroutine; the whole showing lasts about 0.9
        // seconds after Open.
        this.gameObject.SetActive(false);
        yield return null;
    }
}
