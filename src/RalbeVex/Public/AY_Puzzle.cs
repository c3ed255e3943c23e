/*
 * Sends shared-puzzle requests to one server URL: creating a puzzle, fetching one by id, and
 * reporting that one was passed. Each method builds the same device and app description as a JSON
 * object and posts it as the value of a single form field whose name selects the operation. The
 * reply is handled in a callback that reports to the caller and records a tracking event. The
 * class keeps no state between calls, so the three methods can be called in any order.
 */
using System;
using System.Text;
using UnityEngine;using Random = UnityEngine.Random;
using AY = RalbeVex.Private.AY_DebugForAY;
using SimpleJSON;

namespace RalbeVex.Public {
	/// <summary>
	/// The puzzle. For sharing puzzle
	/// </summary>
	public class AY_Puzzle {
		/// <summary>
		/// The logtag.
		/// </summary>
		private const string logTag = "puzzle";

		/// <summary>
		/// The sever url.
		/// </summary>
		private const string severUrl = "https://share.example/p/";

		/// <summary>
		/// Creates the puzzle.
		/// </summary>
		/// <param name="puzzleJson">Puzzle json.</param>
		/// <param name="callback">Callback.</param>
		public static void CreatePuzzle(string puzzleJson, Action<string> callback) {
			JSONNode bodyJSON = JSONNode.Parse("{}");
			// logTag is "puzzle", so the puzzle JSON text is stored under the "puzzle" key of the
			// request body.
			bodyJSON[logTag] = puzzleJson;
			bodyJSON["target"].AsInt = AY_Utils.GetTargetType();
			bodyJSON["device_model"] = SystemInfo.deviceModel;
			bodyJSON["device_type"].AsInt = AY_Utils.GetDeviceType();
			// Hyphens are removed from the device id before sending; an id "ab-12" goes out as
			// "ab12".
			bodyJSON["did"] = AY_Utils.GetDeviceId().Replace("-", string.Empty);
			bodyJSON["aid"] = AY_Data.GetString("appcfg", "aid", string.Empty);
			bodyJSON["ver"] = AY_Data.GetString("appcfg", "ver", string.Empty);

			// puzzleInfo is the number of entries under "words" as text, so five words give "5";
			// it stays empty when there is no "words" node and is only used for tracking.
			string puzzleInfo = string.Empty;
			JSONNode puzzleJSON = JSONNode.Parse(puzzleJson);
			if (puzzleJSON != null && puzzleJSON["words"] != null) {
				puzzleInfo = puzzleJSON["words"].Count.ToString();
			}

			int connectTimeOut = 10;
			WWWForm form = new WWWForm();
			form.AddField("createpuzzle", bodyJSON.ToString());
			RalbeVex.Private.AY_Helper.NetworkHelper(severUrl, connectTimeOut, form, (www) => {
				int ret = 1;
				// ret stays 1 when the request finished but gave an error or no "puzzle_id"; it
				// becomes 2 when the request did not finish, which is logged as a timeout.
				if (www.isDone) {
					// parse respone json
					AY.Log(logTag, "CreatePuzzle: " + www.text);
					if (string.IsNullOrEmpty(www.error)) {
						JSONNode responseJSON = JSONNode.Parse(www.text);
						if (responseJSON != null && responseJSON["puzzle_id"] != null) {
							ret = 0;
							if (callback != null) {
								// On success the callback gets the server's puzzle id; on any
								// failure it gets null, and tracking records "0" with status 0.
								callback(responseJSON["puzzle_id"].Value);
							}
							AY_GTA.TrackeventPuzzleCreate(responseJSON["puzzle_id"].Value, 1, puzzleInfo);
						}
					}
				} else {
					ret = 2;
				}
				if (ret != 0) {
					if (www.isDone) {
						AY.Log(logTag, "CreatePuzzle error: " + www.text + " E:  " + www.error);
					} else {
						AY.Log(logTag, "CreatePuzzle error: TIMEOUT");
					}
					if (callback != null) {
						callback(null);
					}
					AY_GTA.TrackeventPuzzleCreate("0", 0, puzzleInfo);
				}
			});
		}

		/// <summary>
		/// Fetchs the puzzle.
		/// </summary>
		/// <param name="puzzleId">Puzzle identifier.</param>
		/// <param name="callback">Callback.</param>
		public static void FetchPuzzle(string puzzleId, Action<int, string> callback) {
			JSONNode bodyJSON = JSONNode.Parse("{}");
			bodyJSON["puzzle_id"] = puzzleId;
			bodyJSON["target"].AsInt = AY_Utils.GetTargetType();
			bodyJSON["device_model"] = SystemInfo.deviceModel;
			bodyJSON["device_type"].AsInt = AY_Utils.GetDeviceType();
			bodyJSON["did"] = AY_Utils.GetDeviceId().Replace("-", string.Empty);
			bodyJSON["aid"] = AY_Data.GetString("appcfg", "aid", string.Empty);
			bodyJSON["ver"] = AY_Data.GetString("appcfg", "ver", string.Empty);

			int connectTimeOut = 10;
			WWWForm form = new WWWForm();
			form.AddField("fetchpuzzle", bodyJSON.ToString());
			RalbeVex.Private.AY_Helper.NetworkHelper(severUrl, connectTimeOut, form, (www) => {
				int ret = 1;
				string puzzleInfo = string.Empty;
				// The callback's int is 0 on success, 2 when the request gave an error or did not
				// finish, and 1 when the reply lacked result 1 or a "puzzle" node.
				if (www.isDone) {
					// parse respone json
					// if result == 1, fetch success
					if (string.IsNullOrEmpty(www.error)) {
						JSONNode responseJSON = JSONNode.Parse(www.text);
						if (responseJSON != null && responseJSON["result"] != null && responseJSON["result"].AsInt == 1 &&
							responseJSON[logTag] != null) {
							ret = 0;
							if (callback != null) {
								// The caller gets the puzzle JSON before the word count is taken
								// from it for tracking.
								callback(ret, responseJSON[logTag].Value);
							}
							JSONNode puzzleJSON = JSONNode.Parse(responseJSON[logTag].Value);
							if (puzzleJSON != null && puzzleJSON["words"] != null) {
								puzzleInfo = puzzleJSON["words"].Count.ToString();
							}
							AY_GTA.TrackeventPuzzleFetch(puzzleId, 1, puzzleInfo);
						}
					} else {
						ret = 2;
					}
				} else {
					ret = 2;
				}
				if (ret != 0) {
					if (www.isDone) {
						AY.Log(logTag, "FetchPuzzle error: " + www.text + " E:  " + www.error);
					} else {
						AY.Log(logTag, "FetchPuzzle error: TIMEOUT");
					}
					if (callback != null) {
						callback(ret, null);
					}
					AY_GTA.TrackeventPuzzleFetch(puzzleId, 0, puzzleInfo);
				}
			});
		}

		/// <summary>
		/// Passs the puzzle.
		/// </summary>
		/// <param name="puzzleId">Puzzle identifier.</param>
		/// <param name="callback">Callback.</param>
		public static void PassPuzzle(string puzzleId, Action<bool> callback) {
			JSONNode bodyJSON = JSONNode.Parse("{}");
			bodyJSON["puzzle_id"] = puzzleId;
			bodyJSON["target"].AsInt = AY_Utils.GetTargetType();
			bodyJSON["device_model"] = SystemInfo.deviceModel;
			bodyJSON["device_type"].AsInt = AY_Utils.GetDeviceType();
			bodyJSON["did"] = AY_Utils.GetDeviceId().Replace("-", string.Empty);
			bodyJSON["aid"] = AY_Data.GetString("appcfg", "aid", string.Empty);
			bodyJSON["ver"] = AY_Data.GetString("appcfg", "ver", string.Empty);

			WWWForm form = new WWWForm();
			form.AddField("passpuzzle", bodyJSON.ToString());
			// This call uses the overload without a connect timeout, and the handler does not
			// check isDone, so success depends only on an empty error and a result of 1.
			RalbeVex.Private.AY_Helper.NetworkHelper(severUrl, form, (www) => {
				bool isSuccess = false;
				if (string.IsNullOrEmpty(www.error)) {
					// parse respone json
					// if result == 1, pass success
					JSONNode responseJSON = JSONNode.Parse(www.text);
					if (responseJSON != null && responseJSON["result"] != null && responseJSON["result"].AsInt == 1) {
						isSuccess = true;
						if (callback != null) {
							callback(true);
						}
					}
					AY_GTA.TrackeventPuzzleEnd(puzzleId, 1);
				}
				// The callback gets false when the error is set or the result is not 1.
				if (!isSuccess) {
					AY.Log(logTag, "PassPuzzle error: " + www.text + " E:" + www.error);
					if (callback != null) {
						callback(false);
					}
					AY_GTA.TrackeventPuzzleEnd(puzzleId, 0);
				}
			});
		}
	}
}
