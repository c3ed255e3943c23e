/*
 * Inner grid item for a pack: it either turns itself into a "Coming soon" placeholder or fills the
 * icon, captions and a progress arrow or text from a Hashtable in item.args.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using SYVORIX;

public class PackItemView : AY_GridView.AY_GridItemViewBase
{
    [SerializeField]
    private Image m_IconImage = null;
    [SerializeField]
    private Text m_IconText = null;
    [SerializeField]
    private string m_IconTextField;
    [SerializeField]
    private Text m_CaptionText = null;
    [SerializeField]
    private Text m_DescText = null;
    [SerializeField]
    private Text m_ProgressText = null;
    [SerializeField]
    private Image m_ArrowImage = null;
    [SerializeField]
    private Sprite[] m_ArrowSprites = new Sprite[3];
    [SerializeField]
    private GameObject m_lastItemPrefab = null;

    protected override void OnCommitData(AY_GridView.GridItem item)
    {
        base.OnCommitData(item);
        interactable = item.interactable;
        // Caption matching is case-insensitive, so "Coming Soon" also takes this branch, which
        // ignores item.args.
        if (item.caption.ToLower() == "coming soon")
        {
            var trans = transform.GetChild(0);
            for (int i = 0; i < trans.childCount; i++)
            {
                var t = trans.GetChild(i);
                // Every child of the first child except the one named GridView is hidden, and the
                // placeholder prefab is inserted as first sibling under the name ComingSoon.
                if (t.name != "GridView")
                {
                    t.gameObject.SetActive(false);
                }
            }
            var go = GameObject.Instantiate(m_lastItemPrefab);
            go.name = "ComingSoon";
            RalbeVex.Utils.AY_GameObjectUtils.SetParentAndAlign(go, trans.gameObject);
            go.transform.SetSiblingIndex(0);
        }
        else
        {
            // args needs "pack" as a PackInfo, "progressState" as a boxed int and "progress" as
            // any object whose ToString becomes the progress text.
            System.Collections.Hashtable args = item.args as System.Collections.Hashtable;
            PackInfo pack = args["pack"] as PackInfo;
            int progressState = (int)args["progressState"];
            string progress = args["progress"].ToString();

            if (m_IconImage != null)
            {
                m_IconImage.sprite = item.icon;
                m_IconImage.SetNativeSize();
            }

            if (m_IconText != null && !string.IsNullOrEmpty(m_IconTextField))
            {
                // m_IconTextField is the key that picks which of the pack's specTitles the icon
                // text shows.
                m_IconText.text = pack.specTitles[m_IconTextField];
            }

            if (m_ProgressText != null)
            {
                // State 1 shows the progress text in place of the arrow; any other state shows the
                // arrow and hides the text.
                if (progressState == 1)
                {
                    m_ArrowImage.gameObject.SetActive(false);
                    m_ProgressText.gameObject.SetActive(true);
                    m_ProgressText.text = progress;
                }
                else
                {
                    m_ArrowImage.gameObject.SetActive(true);
                    m_ProgressText.gameObject.SetActive(false);
                }
            }

            m_CaptionText.text = item.caption;
            m_DescText.text = item.desc;
            // progressState also indexes m_ArrowSprites, so it must stay within the array, 0 to 2
            // with the default three entries; the sprite is set even when the arrow is hidden.
            m_ArrowImage.sprite = m_ArrowSprites[progressState];
            m_ArrowImage.SetNativeSize();
        }
    }
}
