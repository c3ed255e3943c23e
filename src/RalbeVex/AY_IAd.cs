/*
 * On first use of AY_IAd, creates a persistent receiver object that holds AY_IAdHelper, and turns
 * attribution JSON delivered to that object into a tracking event. The static constructor builds
 * the object; Awake keeps a single instance, names it unityReceiver and keeps it across scenes.
 * OnReceiveAttribution parses the text, builds a string from the first matching entry and passes
 * it to AY_GTA.TrackeventAdjust.
 */
using UnityEngine;

namespace RalbeVex
{
    namespace Private
    {
        public class AY_IAd
        {
            class AY_IAdHelper : MonoBehaviour
            {
                public const string unityReceiver = "AY_IAdHelper";
                private static AY_IAdHelper instance = null;
                void Awake()
                {
                    if (instance != null)
                    {
                        Destroy(this);
                        return;
                    }
                    instance = this;
                    // Holds the object's name at unityReceiver even if the component was added to
                    // an object created under another name.
                    this.name = unityReceiver;
                    DontDestroyOnLoad(this.gameObject);
                }

                void OnReceiveAttribution(string attribution)
                {
                    string YAttribution = string.Empty;
                    AY_DebugForAY.Log("ads", "OnReceiveAttribution: " + attribution);
                    // A null or empty payload sends nothing, and each call sends at most one event
                    // because the loop breaks after the first match.
                    if (!string.IsNullOrEmpty(attribution))
                    {
                        SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(attribution, true);
                        if (attribution != null)
                        {
                            // Takes the first top-level entry that has both fields and reports it
                            // as the install source. For example, ad group A and keyword b give sads|A|b.
                            foreach (var key in node.Keys)
                            {
                                if (node[key]["iad-adgroup-name"] != null && node[key]["iad-keyword"] != null)
                                {
                                    YAttribution = string.Format("sads|{0}|{1}",node[key]["iad-adgroup-name"].Value, node[key]["iad-keyword"].Value);
                                    RalbeVex.Public.AY_GTA.TrackeventAdjust(YAttribution);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            static AY_IAd()
            {
                GameObject go = new GameObject("AY_IAdHelper", typeof(AY_IAdHelper));
            }
            

            /// <summary>
            /// Calling Init runs the static constructor first, so the receiver object exists before
            /// the request is made.
            /// </summary>
            public static void Init()
            {
                IAdRequestAttribution();
            }
            static void IAdRequestAttribution()
            {
            }
        }
    }
}
