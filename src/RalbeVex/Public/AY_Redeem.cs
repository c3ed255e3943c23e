/*
 * Redeems a code by posting it with device and app details to a server, applying the returned
 * actions, and ending with an alert dialog. An empty code skips the request and shows the null-id
 * message instead. Actions the reply lists are tried by DealRedeemAction first; those it does not
 * handle, and every action named in superActions, are also handed to the game. The caller's
 * callback runs from the dialog's close callback and gets a status code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;using Random = UnityEngine.Random;
using AY = RalbeVex.Private.AY_DebugForAY;
using SimpleJSON;

namespace RalbeVex.Public {
	/// <summary>
	/// The redeem. For redeem code usage
	/// </summary>
	public class AY_Redeem {
		/// <summary>
		/// The log tag.
		/// </summary>
		private const string logTag = "redeem";
		/// <summary>
		/// The server url.
		/// </summary>
		private const string serverUrl = "https://share.example/r/";
		/// <summary>
		/// The connect timeout.
		/// </summary>
		private const int connectTimeout = 8;

		/// <summary>
		/// The super actions list. When deal these actions, the game also deals them.
		/// </summary>
		internal static List<string> superActions = new List<string> {
			"super",
		};

		/// <summary>
		/// Fetchs the redeem from server
		/// </summary>
		/// <param name="redeemId">Redeem identifier.</param>
		/// <param name="callback">Callback.</param>
		public static void FetchRedeem(string redeemId, Action<int> callback = null) {
			string alertTitle = RalbeVex.Private.AY_LocalizationForAY.localizationInfo.RedeemErrorTitle;
			string alertMessage = RalbeVex.Private.AY_LocalizationForAY.localizationInfo.RedeemErrorMsgNet;
			string okLabel = RalbeVex.Private.AY_LocalizationForAY.localizationInfo.BtnOK;
			// ret starts at 1, the code reported for an empty redeem id; the request path sets 0
			// on success, 4 when the server rejects the code, 3 when the request finished with an
			// error and 2 when it did not finish. The dialog closures read ret when they run.
			int ret = 1;
			if (string.IsNullOrEmpty(redeemId)) {
				alertMessage = RalbeVex.Private.AY_LocalizationForAY.localizationInfo.RedeemErrorMsgNullId;
				AY_Utils.OpenAlertDialog(alertTitle, alertMessage, okLabel, () => {
					if (callback != null) {
						callback(ret);
					}
				});
				// Returning here means no request is sent and no tracking event is recorded for an
				// empty id.
				return;
			}
			WWWForm form = new WWWForm();
			JSONNode bodyJSON = JSONNode.Parse("{}");
			bodyJSON["target"].AsInt = AY_Utils.GetTargetType();
			bodyJSON["device_model"] = SystemInfo.deviceModel;
			bodyJSON["device_type"].AsInt = AY_Utils.GetDeviceType();
			bodyJSON["did"] = AY_Utils.GetDeviceId().Replace("-", string.Empty);
			bodyJSON["aid"] = AY_Data.GetString("appcfg", "aid", string.Empty);
			bodyJSON["ver"] = AY_Data.GetString("appcfg", "ver", string.Empty);
			bodyJSON["redeem_id"] = redeemId;
			AY.Log(logTag, "FetchRedeem: " + bodyJSON.ToString());
			form.AddField("fetchredeem", bodyJSON.ToString());
			RalbeVex.Private.AY_Helper.NetworkHelper(serverUrl, connectTimeout, form, (www) => {
				if (www.isDone) {
					// parse respone json
					AY.Log(logTag, "FetchRedeem: " + www.text);
					if (string.IsNullOrEmpty(www.error)) {
						JSONNode responseJSON = JSONNode.Parse(www.text);
						if (responseJSON["result"] != null && responseJSON["result"].AsInt == 1) {
							// fetch correct, deal redeem action
							ret = 0;
							alertTitle = RalbeVex.Private.AY_LocalizationForAY.localizationInfo.RedeemSuccessTitle;
							alertMessage = RalbeVex.Private.AY_LocalizationForAY.localizationInfo.RedeemSuccessMsg;
							if (responseJSON["redeem_data"] != null) {
								if (responseJSON["redeem_data"]["complete_msg"] != null && !string.IsNullOrEmpty(responseJSON["redeem_data"]["complete_msg"].Value)) {
									alertMessage = responseJSON["redeem_data"]["complete_msg"].Value;
								}
								if (responseJSON["redeem_data"]["actions"] != null) {
									// The "actions" entry holds JSON as a string, so its value is
									// parsed a second time to get the list of action objects.
									JSONNode actionListJSON = JSONNode.Parse(responseJSON["redeem_data"]["actions"].Value);
									if (actionListJSON != null) {
										foreach (JSONNode actionJSON in actionListJSON.Childs) {
											// A super action is applied here and also passed to
											// the game; any other action reaches the game only
											// when DealRedeemAction returns false.
											if (superActions.Contains(actionJSON["action"].Value)) {
												// super actions, deal by native and by game
												DealRedeemAction(actionJSON, 5);
												AY_BaseGameApp.DealRedeemActionInter(actionJSON);
											} else if (!DealRedeemAction(actionJSON, 5)) {
												// not deal action by native. deal by game
												AY_BaseGameApp.DealRedeemActionInter(actionJSON);
											}
										}
									}
								}
							}
						} else {
							// fetch faield
							ret = 4;
							if (responseJSON["error_msg"] != null && !string.IsNullOrEmpty(responseJSON["error_msg"].Value)) {
								// A non-empty "error_msg" from the server replaces the default
								// network-error message; otherwise the alert keeps that default.
								alertMessage = responseJSON["error_msg"].Value;
							}
						}
					} else {
						// connect faield
						ret = 3;
					}
				} else {
					// connect faield
					ret = 2;
				}

				AY_Utils.OpenAlertDialog(alertTitle, alertMessage, okLabel, () => {
					if (callback != null) {
						callback(ret);
					}
				});
				// Tracking records 1 only for ret 0 and 0 for every other code.
				AY_GTA.TrackeventRedeem(redeemId, ret == 0 ? 1 : 0);
			});
		}

		/// <summary>
		/// Deals the redeem action inside RalbeVex framework.
		/// </summary>
		/// <returns>The redeem action.</returns>
		/// <param name="actionJson">Action json.</param>
		/// <param name="getItemSource">Get item source.</param>
		internal static bool DealRedeemAction(JSONNode actionJson, int getItemSource = 5) {
			bool ret = false;
			if (actionJson != null && actionJson["action"] != null && actionJson["action"] != null) {
				string action = actionJson["action"].Value;
				// "get_item" counts as handled even when item_name or value is missing, in which
				// case no item is given.
				if (action == "get_item") {
					if (actionJson["item_name"] != null && actionJson["value"] != null) {
						AY_ItemMgr.ReceiveItem(actionJson["item_name"].Value, actionJson["value"].AsInt, null, getItemSource);
					}
					ret = true;
				} else if (action == "remove_ad") {
					// The flag is written only when it is not already 1, but the banner is hidden
					// in both cases; "super" does the same as "remove_ad" here.
					if (AY_Data.GetInt("sys", "is_removeads", 0) != 1) {
						AY_Data.SetInt("sys", "is_removeads", 1, true);
					}
					AY_AdsUtils.HideADBanner();
					ret = true;
				} else if (action == "super") {
					if (AY_Data.GetInt("sys", "is_removeads", 0) != 1) {
						AY_Data.SetInt("sys", "is_removeads", 1, true);
					}
					AY_AdsUtils.HideADBanner();
					ret = true;
				}
			}
			// Unknown actions leave ret false so the caller passes them to the game.
			return ret;
		}
	}
}
