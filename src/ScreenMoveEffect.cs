/*
 * Offsets the object by one full width or height of its parent Canvas, with the direction chosen
 * from the animation name. Names starting with "to" pass the offset position to AY_Tween.MoveTo.
 * Names starting with "from" pass the same offset position to AY_Tween.MoveFrom.
 */
using UnityEngine;
using System.Collections;
using SYVORIX.UIFrame;

public class ScreenMoveEffect : MonoBehaviour, IAY_AnimClip {

	[SerializeField] float m_Duration = 0.3f;
	public void Play (string animName){
		if (animName.StartsWith("to")) {
			var canvas = GetComponentInParent<Canvas>();
			var rect = canvas.GetComponent<RectTransform>();
			
			Hashtable hash = AY_Tween.Hash("islocal", true, "time", m_Duration, "easetype", AY_Tween.EaseType.easeOutSine);
			// Direction words are tested in the order Right, Left, Top, Bottom, and the first
			// match wins. For example, "toRight" with x at 0 and a canvas 1080 wide targets x
			// 1080.
			if (animName.Contains("Right")) {
				hash["x"] = transform.localPosition.x + rect.rect.width;
			}
			else if (animName.Contains("Left")) {
				hash["x"] = transform.localPosition.x - rect.rect.width;
			}
			else if (animName.Contains("Top")) {
				hash["y"] = transform.localPosition.y + rect.rect.height;
			}
			else if (animName.Contains("Bottom")) {
				hash["y"] = transform.localPosition.y - rect.rect.height;
			}
			AY_Tween.MoveTo(this.gameObject, hash);
		}
		else if (animName.StartsWith("from")) {
			var canvas = GetComponentInParent<Canvas>();
			var rect = canvas.GetComponent<RectTransform>();
			
			Hashtable hash = AY_Tween.Hash("islocal", true, "time", m_Duration, "easetype", AY_Tween.EaseType.easeOutSine);
			if (animName.Contains("Right")) {
				hash["x"] = transform.localPosition.x + rect.rect.width;
			}
			else if (animName.Contains("Left")) {
				hash["x"] = transform.localPosition.x - rect.rect.width;
			}
			else if (animName.Contains("Top")) {
				hash["y"] = transform.localPosition.y + rect.rect.height;
			}
			else if (animName.Contains("Bottom")) {
				hash["y"] = transform.localPosition.y - rect.rect.height;
			}
			AY_Tween.MoveFrom(this.gameObject, hash);
		}

	}
}
