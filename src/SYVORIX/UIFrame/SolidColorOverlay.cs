/*
 * Modal overlay that adds an Image in the manager's overlay colour and fades it in from
 * transparent over 0.3 s; Close fades it out before destroying the object, while CloseNow destroys
 * it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SYVORIX.UIFrame
{
    internal class SolidColorOverlay : ModalOverlay
    {
        private Image img;
        // Use this for initialization
        void Start()
        {
            img = gameObject.AddComponent<Image>();
            img.color = viewMgr.modalOverlayDef.color;

            img.DOFade(0.0f, 0.3f).From();
        }

        void OnCloseComplete()
        {
            Object.Destroy (gameObject);
        }

        public override void Close()
        {
            // img is created in Start, so Close must not run before Start.
            img.DOFade(0.0f, 0.3f).OnComplete(() =>
            {
                OnCloseComplete();
            });
        }

        public override void CloseNow()
        {
            OnCloseComplete();
        }
    }
}
