/*
 * Starts the object at 2.5 times its x/y scale, waits 0.1 seconds, then tweens it back to 1 over
 * 0.4 seconds.
 */
using UnityEngine;
using System.Collections;

public class FromZoomInEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3(2.5f, 2.5f, 1f);
		StartCoroutine(DoEffect());
	}

	IEnumerator DoEffect(){
		yield return new WaitForSeconds(0.1f);
		AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("x", 1, "y", 1, "time", 0.4f, "easetype", AY_Tween.EaseType.easeOutBack));
	}
}
