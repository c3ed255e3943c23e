/*
 * Fills a grid cell with the "word" entry of the item's Hashtable args when a caption Text is
 * assigned, and copies the item's interactable flag.
 */
using System.Collections;

using static SYVORIX.AY_GridView;
using UnityEngine;
using UnityEngine.UI;

public class DicItemView : AY_GridItemViewBase
{
    [SerializeField]
    private Text m_CaptionText;
    
    [SerializeField]
    private GameObject m_ClickBg = null;

    protected override void OnCommitData(GridItem item)
    {
        base.OnCommitData(item);
        interactable = item.interactable;

        var ht = item.args as Hashtable;
        string temp = ht["word"] as string;

        if (m_CaptionText != null)
        {
            m_CaptionText.text = temp;
        }
    }
}
