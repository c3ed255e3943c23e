using System.Collections;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// One open dialog in AY_ViewManager's stack: its name, view, effect arguments and, for modal
    /// dialogs, the overlay while it holds it.
    /// </summary>
    public class DialogGroup
    {
        public string key;
        public bool isModal;
        public ModalOverlay overlay;
        public AY_UIView view;
        public Hashtable effectArgs;
        public bool isOpening;
        public bool isClosing;

        public DialogGroup(string key, bool isModal, ModalOverlay overlay, AY_UIView view, Hashtable effectArgs)
        {
            this.key = key;
            this.isModal = isModal;
            this.overlay = overlay;
            this.view = view;
            this.effectArgs = effectArgs;
        }
    }
}
