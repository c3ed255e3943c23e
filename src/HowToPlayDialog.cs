/*
 * Sets up a tutorial slide dialog. When m_PreloadStreamAsset is set, loading starts on every
 * stream texture loader under the view, and the slide item holding each loader resizes its image.
 * Buttons named "ArrowItem_…" are left out of the close-triggering buttons.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using SYVORIX;

public class HowToPlayDialog : SYVORIX.UIFrame.AY_DialogView
{
    [SerializeField] bool m_PreloadStreamAsset = false;

    public HowToPlayDialog() : base() { }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        if (m_PreloadStreamAsset)
        {
            // Passing true includes inactive children, so slides not yet shown are loaded too.
            StreamTextureLoader[] loaders = GetComponentsInChildren<StreamTextureLoader>(true);
            foreach (var loader in loaders)
            {
                loader.Load();
                //Resize
                TutorialSlideType1ItemView itemView = loader.GetComponentInParent<TutorialSlideType1ItemView>();
                if (itemView != null)
                {
                    // Runs right after Load, letting the enclosing slide item size its image for
                    // the loaded texture.
                    itemView.SetStreamImgSize();
                }
            }
        }
    }

    /// <summary>
    /// 获取可以触发对话框关闭的所有的按钮
    /// </summary>
    /// <returns></returns>
    protected override AY_Button[] GetActionButtons()
    {
        AY_Button[] btns = GetComponentsInChildren<AY_Button>(true);
        List<AY_Button> btnList = new List<AY_Button>();
        for (int i = 0; i < btns.Length; i++)
        {
            // Arrow buttons page through slides, so leaving them out keeps them from closing the
            // dialog.
            if (btns[i].name.StartsWith("ArrowItem_")) continue;
            btnList.Add(btns[i]);
        }
        return btnList.ToArray();
    }
}
