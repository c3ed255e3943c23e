/*
 * Shows a progress value by resizing a mask image to that fraction of the background's sizeDelta.
 * When both the complete and incomplete images are assigned, it shows one or the other depending
 * on whether progress is full.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MaskProgressBar : MonoBehaviour, IInitializePotentialDragHandler
{
    [SerializeField] RectTransform bgRectTF;
    [SerializeField] Image MaskImg;
    [SerializeField] Image completeImg;
    [SerializeField] Image imcompleteImg;
    /// <summary>
    /// The background size is cached on the first SetProgress, so later resizes of the background
    /// are not picked up.
    /// </summary>
    bool inited = false;
    float m_progress;
    public float progress
    {
        get
        { return m_progress; }
        set
        {
            SetProgress(value);
        }
    }
    float width;
    Vector2 sizeDelta;
    void Init()
    {
        width = bgRectTF.rect.width;
        sizeDelta = bgRectTF.sizeDelta;
        inited = true;
    }
    public void SetProgress(float progress)
    {
        if (!inited)
        {
            Init();
        }
        // With progress 0.4 and a background sizeDelta of (300, 40), the mask becomes (120, 40).
        progress = Mathf.Clamp01(progress);
        RectTransform rectTf = MaskImg.transform as RectTransform;
        rectTf.sizeDelta = Vector2.Scale(sizeDelta, new Vector2(progress, 1));

        if (completeImg != null && imcompleteImg != null)
        {
            // Exact equality holds only when the input clamps to 1, so input of 1 or more.
            var state = progress == 1;
            completeImg.gameObject.SetActive(state);
            imcompleteImg.gameObject.SetActive(!state);
        }
        m_progress = progress;
    }


    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
    }

 
}
