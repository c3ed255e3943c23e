/*
 * Plain data holder bundling a dialog's name, priority, arguments and an int callback.
 */
using System;
using SYVORIX.UIFrame;
using UnityEngine;

namespace SYVORIX.UIFrame
{
    public class DialogInfo
    {
        public string name;
        public DialogPriority priorityIndex;
        public object args;
        public Action<int> callback;
    }
}
