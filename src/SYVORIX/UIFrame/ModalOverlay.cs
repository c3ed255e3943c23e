using System.Collections;
using UnityEngine;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Backdrop under the modal dialogs. AY_ViewManager keeps a single one and hands it down to
    /// the highest modal dialog left open.
    /// </summary>
    public class ModalOverlay : MonoBehaviour
    {
        public AY_ViewManager viewMgr;
        public Hashtable args;

        /// <summary>
        /// Called right after the component is added, before its Start.
        /// </summary>
        public void Init(AY_ViewManager viewMgr, Hashtable args)
        {
            this.viewMgr = viewMgr;
            this.args = args;
        }

        /// <summary>
        /// Closes with the overlay's own animation; here, at once.
        /// </summary>
        public virtual void Close()
        {
            CloseNow();
        }

        public virtual void CloseNow()
        {
            Destroy(gameObject);
        }
    }
}
