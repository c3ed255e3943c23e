using System;
using UnityEngine;using Random = UnityEngine.Random;
using AY = RalbeVex.Private.AY_DebugForAY;
using SimpleJSON;

namespace RalbeVex.Public {
	/// <summary>
	/// The review.
	/// </summary>
	public class AY_Review {
		public static void RequestReview() {
#if !UNITY_EDITOR && UNITY_IPHONE
			AY_NATIVE_Bridge.RequestReview();
#endif
		}
	}
}
