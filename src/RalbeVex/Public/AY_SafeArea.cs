using UnityEngine;

namespace RalbeVex.Public {
	/// <summary>
	/// The safe area.
	/// </summary>
	public class AY_SafeArea : MonoBehaviour {
		/// <summary>
		/// Gets the safe area.
		/// </summary>
		/// <returns>The safe area.</returns>
		/// <param name="alsoAndroid">If set to <c>true</c> also android.</param>
		public static Rect GetSafeArea(bool alsoAndroid = true) {
			float x = 0;
			float y = 0;
			float width = Screen.width;
			float height = Screen.height;
			// Only screens taller than 2:1 get an inset. Example: 1080x2340 gives y = 117 and
			// height 2223.
			if (alsoAndroid && height / width > 2f) {
				// The inset is cut from the bottom, as Unity screen and anchor coordinates start
				// at the bottom-left.
				y = (int)(height / 20f);
				height -= y;
			}
			return new Rect(x, y, width, height);
		}

		/// <summary>
		/// The main panel.
		/// </summary>
		private RectTransform MainPanel;

		/// <summary>
		/// The also for android.
		/// </summary>
		[SerializeField]
		private bool alsoForAndroid = true;

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start() {
			MainPanel = GetComponent<RectTransform>();
			// Applied once in Start; later changes to screen size or orientation are not picked
			// up.
			ApplySafeArea(GetSafeArea(alsoForAndroid), MainPanel);
		}

		/// <summary>
		/// Applies the safe area.
		/// </summary>
		/// <param name="area">Area.</param>
		/// <param name="panel">Panel.</param>
		public static void ApplySafeArea(Rect area, RectTransform panel) {
			// Pixel rect is turned into 0..1 anchors; the panel's offsets are not reset, so they
			// should be zero for the panel to fill the area.
			Vector2 anchorMin = area.position;
			Vector2 anchorMax = area.position + area.size;
			anchorMin.x /= Screen.width;
			anchorMin.y /= Screen.height;
			anchorMax.x /= Screen.width;
			anchorMax.y /= Screen.height;
			panel.anchorMin = anchorMin;
			panel.anchorMax = anchorMax;
		}
	}
}
