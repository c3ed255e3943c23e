/*
 * Fills a grid cell with one or two words from the item's Hashtable args, and hides the
 * second-word object when "word2" is missing or empty.
 */
using System.Collections;

using static SYVORIX.AY_GridView;
using UnityEngine;
using UnityEngine.UI;

public class BonusItemView : AY_GridItemViewBase
{
    [SerializeField]
    private GameObject m_WordTwo;

    [SerializeField]
    private Text m_oneText;

    [SerializeField]
    private Text m_TwoText;

    protected override void OnCommitData(GridItem item)
    {
        base.OnCommitData(item);
        interactable = item.interactable;

        // The args must be a Hashtable holding string entries under "word1" and "word2".
        Hashtable ht = (item.args as Hashtable);
        
        m_oneText.text = ht["word1"] as string;
        string temp = ht["word2"] as string;
        if (string.IsNullOrEmpty(temp))
        {
            m_WordTwo.SetActive(false);
        }
        else m_TwoText.text = temp;
    }
}
