using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Private
{
    /// <summary>
    /// Routes a native dialog's result back to its action. The native side is given unityReceiver
    /// and the id it returned, and later sends "OnDialogStatus" to that GameObject with
    /// "&lt;id&gt;|&lt;status&gt;". Each action runs at most once.
    /// </summary>
    public class AY_DialogHelper : MonoBehaviour
    {
        public const string unityReceiver = "AY_DialogHelper";
        private static AY_DialogHelper instance;
        private static Dictionary<string, Action<int>> actions = new Dictionary<string, Action<int>>();

        /// <summary>
        /// Creates the receiver object on first use, so it exists before any dialog opens.
        /// </summary>
        static AY_DialogHelper()
        {
            new GameObject(unityReceiver, typeof(AY_DialogHelper));
        }

        public static void AddAction(string actionId, Action<int> action)
        {
            actions[actionId] = action;
        }

        void Awake()
        {
            if (instance != null)
            {
                Destroy(this);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void OnDialogStatus(string message)
        {
            AY_DebugForAY.Log("dialog", "OnDialogStatus: " + message);
            string[] parts = message.Split('|');
            int status;
            Action<int> action;
            if (parts.Length == 2 && int.TryParse(parts[1], out status) && actions.TryGetValue(parts[0], out action))
            {
                actions.Remove(parts[0]);
                if (action != null)
                {
                    action(status);
                }
            }
        }
    }
}
