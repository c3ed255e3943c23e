using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// A message view shows one message and then raises onAnimComplete with its view name.
    /// </summary>
    public interface IAY_MessageView
    {
        UnityEvent<string> onAnimComplete { get; }

        void Show(string msg, string title = null, object args = null);
    }
}
