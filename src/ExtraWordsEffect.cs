/*
 * Briefly shows the prefab objects at full scale, then hides them. Open kills any running fade,
 * restores full alpha, activates the object and restarts the Close timer. Close waits 1.3 seconds,
 * fades the canvas group to 0 over 0.2 seconds, deactivates the object and sets alpha back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class ExtraWordsEffect : MonoBehaviour
{

    public List<GameObject> prefab;

    public readonly string[] encourageWords = new string[] {
        "Sweet!", "Marvelous!", "Amazing!","Fantastic!","Fabulous!","Cool!","Swell!","Good Job!","Great!","Neat!","Awesome!","Super!","Superb!","Dandy!","Well Done!","Excellent!","Nice!","Perfect!","Wonderful!"
    };

    public int lastIndex;

    private bool initialized;

    private Vector2 viewSize;

    private Vector3 encoragePos;

    private CanvasGroup group;

    private Tween alpTween;

    // Use this for initialization
    void Awake()
    {
        encoragePos = transform.localPosition;
        // The CanvasGroup is looked up once here; Close fades it, and Open resets it only when it
        // was found.
        group = transform.GetComponent<CanvasGroup>();
    }

    public void Open()
    {
        // Killing the stored fade keeps an earlier Close's tween from dimming the new showing.
        if (alpTween != null)
        {
            alpTween.Kill();
        }
        if (group != null)
        {
            group.alpha = 1;
        }
        gameObject.SetActive(true);

        // Cancels a pending Close so the 1.3 second timer restarts from this call.
        StopAllCoroutines();

        for (int i = 0; i < prefab.Count; i++)
        {
            var prf = prefab[i];
            prf.SetActive(false);
            prf.SetActive(true);
            prf.transform.DOKill();
            prf.transform.localScale = Vector3.one;
        }

        StartCoroutine(Close());

    }

    int GetRandomIndex()
    {
        int index = Random.Range(0, encourageWords.Length);
        while (index == lastIndex)
        {
            index = Random.Range(0, encourageWords.Length);
        }

        lastIndex = index;
        return index;
    }

    IEnumerator Close()
    {
        yield return new WaitForSeconds(1.3f);

        alpTween = group.DOFade(0, 0.2f);

        yield return new WaitForSeconds(0.2f);
        this.gameObject.SetActive(false);
        // Clearing the handle after the fade has run stops the next Open from killing a finished
        // tween.
        alpTween = null;
        group.alpha = 1;
        yield return null;
    }
}
