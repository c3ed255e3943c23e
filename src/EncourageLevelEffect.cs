/*
 * Shows one randomly chosen encouragement word on every object in the prefab list 0.2 seconds
 * after start. For each object it resets the scale, material mask factor, text and bend, then
 * tweens the object up to full size; Close hides the host object.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class EncourageLevelEffect : MonoBehaviour
{
    public List<GameObject> prefab;
    public int lastIndex = 0;
    private bool initialized = false;
    public readonly string[] encourageWords = { "SWEET!", "MARVELOUS!", "AMAZING!", "FANTASTIC!", "FABULOUS!", "COOL!", "SWELL!", "GOOD WORK!", "GREAT!", "NEAT!", "AWESOME!", "SUPER!", "SUPERB!", "DANDY!", "WELL DONE!", "EXCELLENT!", "NICE!", "PERFECT!", "WONDERFUL!" };
    // Start is called before the first frame update
    private void Start()
    {
        Invoke("Open", 0.2f);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        int index = GetRandomIndex();
    
        // All objects show the same word, drawn once before the loop.
        for (int i = 0; i < prefab.Count; i++)
        {
            var obj = prefab[i];
            // Toggling off and on makes Unity run OnDisable and OnEnable on the object's
            // components.
            obj.SetActive(false);
            obj.SetActive(true);
            
            obj.transform.DOKill();
            obj.transform.localScale = Vector3.one * 0.1f;
            var meshRenderer = obj.GetComponent<MeshRenderer>();
            // Uses sharedMaterial, so any renderer sharing this material is affected too.
            meshRenderer.sharedMaterial.SetFloat("_GlobalMaskColorFactor", 1);
            meshRenderer.sharedMaterial.DOKill();
            
            var modifier = obj.GetComponent<MegaModifyObject>();
            var bend = obj.GetComponent<MegaBend>();
            var text = obj.GetComponent<TMPro.TextMeshPro>();
            text.SetText(encourageWords[index]);
            text.SetVerticesDirty();
    
            modifier.ResetMeshInfo();
            bend.angle = 10;
            modifier.MeshUpdated();
            
            // Overrides the 0.1 scale above, so the visible tween runs from 0.4 to 1 over 0.2
            // seconds.
            obj.transform.localScale = Vector3.one * 0.4f;
            obj.transform.DOScale(Vector3.one, 0.2f);
        }
    }

    private int GetRandomIndex()
    {
        // Int Range excludes the upper bound, giving 0 to 18.
        int index = Random.Range(0, encourageWords.Length);
        // Redraws until the word differs from the last one, so lastIndex 0 rules out the first
        // word on the first call.
        while (index == lastIndex)
        {
            index = Random.Range(0, encourageWords.Length);
        }

        lastIndex = index;
        return index;
    }
    
    public void Close()
    {
        gameObject.SetActive(false);        
    }
}
