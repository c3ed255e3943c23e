using UnityEngine;

namespace RalbeVex.Public
{
    /// <summary>
    /// Frame-rate readout in the top-left corner, averaged over each half second of real time.
    /// The object is created the first time it is shown and kept across scenes.
    /// </summary>
    public class AY_FPSInfo : MonoBehaviour
    {
        private const float updateInterval = 0.5f;
        private static AY_FPSInfo instance;

        private float intervalStart = 0f;
        private int intervalFrames = 0;
        private float fps = 0f;

        public static void ShowFPS(bool show)
        {
            if (instance == null)
            {
                if (!show)
                {
                    return;
                }
                GameObject go = new GameObject("AY_FPSInfo", typeof(AY_FPSInfo));
                instance = go.GetComponent<AY_FPSInfo>();
                DontDestroyOnLoad(go);
            }
            instance.enabled = show;
        }

        void Update()
        {
            intervalFrames++;
            float elapsed = Time.unscaledTime - intervalStart;
            if (elapsed >= updateInterval)
            {
                fps = intervalFrames / elapsed;
                intervalStart = Time.unscaledTime;
                intervalFrames = 0;
            }
        }

        void OnGUI()
        {
            GUI.Box(new Rect(10, 10, Screen.width / 4, Screen.height / 20), string.Format("FPS: {0:0.0}", fps));
        }
    }
}
