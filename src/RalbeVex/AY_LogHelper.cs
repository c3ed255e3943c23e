/*
 * Shows recent log lines in an on-screen overlay. The static constructor creates one persistent
 * AY_LogHelper object the first time the class is used. AddLog puts timestamped lines at the front
 * of a bounded list and echoes them to the Unity console. OnGUI draws buttons to hide or clear the
 * list, plus a scrollable panel over the right half of the screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalbeVex
{
    namespace Private
    {
        public class AY_LogHelper : MonoBehaviour
        {
            static AY_LogHelper instance;
            
            static bool showDebug = true;
            static string buttonLabel = "Hide";
            static string showDebugLabel = "Show";
            static string hideDebugLabel = "Hide";
            static List<string> debugLogs = new List<string>();
            /// <summary>
            /// An instance field, so the scroll offset survives between OnGUI calls.
            /// </summary>
            Vector2 scrollPosition;
            /// <summary>
            /// Cap on kept lines: once the list holds this many, AddLog drops the last and oldest
            /// entry before inserting, so it never exceeds 20.
            /// </summary>
            static int maxLogsCount = 20;

            static AY_LogHelper()
            {
                Init();
            }

            static public void AddLog(string debugLog)
            {
                if(debugLogs.Count >= maxLogsCount)
                {
                    debugLogs.RemoveAt(debugLogs.Count - 1);
                }
                // Prefixes the local time with milliseconds, and the same timestamped text is what
                // goes to Debug.Log.
                debugLog = string.Format("{0}:\n {1}", System.DateTime.Now.ToString("yy-MM-dd hh:mm:ss fff"), debugLog);
                debugLogs.Insert(0, debugLog);
                Debug.Log(debugLog);
            }
            void OnGUI()
            {
                // Sizes scale with the screen. At 1000x600 the font is 20, each button is 200x40,
                // the toggle sits at x 800 and Clear at x 600, and the panel spans x 500 to 1000
                // below the buttons.
                GUI.skin.label.fontSize = Screen.width / 50;
                if (GUI.Button(new Rect(Screen.width - Screen.width / 5, 0, Screen.width / 5, Screen.height / 15), buttonLabel))
                {
                    showDebug = !showDebug;
                    buttonLabel = showDebug ? hideDebugLabel : showDebugLabel;
                }
                if (GUI.Button(new Rect(Screen.width - Screen.width / 5 * 2, 0, Screen.width / 5, Screen.height / 15), "Clear"))
                {
                    debugLogs.Clear();
                }
                if (showDebug)
                {
                    GUI.Box(new Rect(Screen.width / 2, Screen.height / 15, Screen.width / 2, Screen.height - Screen.height / 15), string.Empty);

                    GUILayout.BeginArea(new Rect(Screen.width / 2, Screen.height / 15, Screen.width / 2, Screen.height - Screen.height / 15));
                    scrollPosition = GUILayout.BeginScrollView(scrollPosition);

                    for (int i = 0; i < debugLogs.Count; i++)
                    {
                        GUILayout.Label(debugLogs[i]);
                    }
                    GUILayout.EndScrollView();
                    GUILayout.EndArea();
                }
            }
            void Awake()
            {
                // For a second instance only the component is destroyed; the first one is kept
                // across scene loads.
                if (instance != null)
                {
                    Destroy(this);
                    return;
                }
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            
            static void Init()
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("AY_LogHelper", typeof(AY_LogHelper));
                }
            }
        }
    }
}
