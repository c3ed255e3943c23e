/*
 * Fills a grid cell for one level. OnCommitData reads "level", "progressState" and "index" from
 * the item's Hashtable args. It shows a one-based number, the caption and the description, and has
 * ThumbnailGraphic build the level's thumbnail. It then picks an arrow sprite by progress state
 * and a line sprite by index. CreateThumbailCallback puts a finished sprite on the thumbnail image
 * and can pop it in from 30% scale.
 */
using System.Collections;
using RalbeVex.Public;
using static SYVORIX.AY_GridView;
using UnityEngine;
using UnityEngine.UI;

public class LevelItemView : AY_GridItemViewBase
{
    [SerializeField]
    private Text m_LevelNumText;
    
    [SerializeField]
    private Image m_ThumbnailImage;

    [SerializeField]
    private Text m_CaptionText;

    [SerializeField]
    private Text m_DescText;

    [SerializeField]
    private Image m_ArrowImage;

    [SerializeField]
    private Sprite[] m_ArrowSprites = new Sprite[3];

    [SerializeField]
    private Image m_LineImage;
    
    [SerializeField]
    private GameObject m_ClickBg = null;
    
    [SerializeField]
    private Sprite[] m_AllLineSprites = null;

    [SerializeField]
    private bool m_PlayThumbnailAnim;
    
    [SerializeField]
    private ThumbnailGraphic m_ThumbnailGraphic;

    private void CreateThumbailCallback(Sprite sprite)
    {
        if (m_ThumbnailImage != null)
        {
            m_ThumbnailImage.sprite = sprite;
            m_ThumbnailImage.color = new Color(1,1,1,1);

            if (m_PlayThumbnailAnim)
            {
                // Starts at 30% scale and eases back to full size over 0.3 s with an overshoot.
                m_ThumbnailImage.transform.localScale = new Vector2(0.3f, 0.3f);
                AY_Tween.ScaleTo(m_ThumbnailImage.gameObject,
                    AY_Tween.Hash("time", 0.3f, "islocal", true, "x", 1f, "y", 1f, "easetype",
                        AY_Tween.EaseType.easeOutBack));
            }
        }
    }
    
    protected override void OnCommitData(GridItem item)
    {
        base.OnCommitData(item);
        interactable = item.interactable;

        if (m_LevelNumText != null)
        {
            // itemIndex counts from zero, so the first cell reads "1".
            m_LevelNumText.text = (item.itemIndex + 1).ToString();
        }
        Hashtable ht = (item.args as Hashtable);
        var level = ht["level"] as LevelInfo;
        // Both entries must be boxed ints, because they are cast directly. progressState also
        // indexes m_ArrowSprites, so it must stay within that array, which is 0 to 2 with the
        // default three sprites.
        var progressState = (int) ht["progressState"];
        var index = (int) ht["index"];
        
        if (m_ThumbnailImage != null)
        {
            m_CaptionText.text = item.caption;
        }

        m_CaptionText.gameObject.SetActive(true);

        m_ThumbnailGraphic.Create(level);

        if (m_DescText != null)
        {
            m_DescText.text = item.desc;
        }

        m_ArrowImage.sprite = m_ArrowSprites[(int) progressState];
        m_ArrowImage.SetNativeSize();

        // Only state 1 breathes, and every other state switches the effect off, so a reused cell
        // doesn't keep an earlier state's effect.
        if (progressState == 1)
        {
            GetComponentInChildren<BreathEffect>().enabled = true;
        }
        else
        {
            GetComponentInChildren<BreathEffect>().enabled = false;
        }
        
        if (m_LineImage != null && m_AllLineSprites.Length > 0)
        {
            // Line sprites repeat every four entries; for example, index 6 uses sprite 2.
            var lineIndex = index % 4;
            m_LineImage.sprite = m_AllLineSprites[lineIndex];
        }
    }
}
