/*
 * Parses a typed debug command and carries it out. DealCommand lowercases and trims the text, then
 * splits it into a command word and a list of distinct integer arguments, expanding ranges like
 * "3-5". HandleCommand matches that word against a fixed chain of names and changes test flags,
 * stored data, ads, logging or screen settings. Branches that mark the command as handled also
 * open an alert with a Copy button and send a test-device event. The boolean result reports
 * whether the command was marked as handled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using SimpleJSON;
using DG.Tweening;
using TMPro;
using RalbeVex.Private;
using Fabric.Crashlytics;
using System;

namespace RalbeVex.Public
{
	public class AY_Backdoor
	{
		/// <summary>
		/// Log channel passed to AY_DebugForAY.Log for every message this class writes.
		/// </summary>
		private const string logTag = "backdoor";

		public AY_Backdoor ()
		{
		}

		public static bool DealCommand (string cmd)
		{
			AY_DebugForAY.Log (logTag, "AY_Backdoor cmd:\n" + cmd);
			// Runs after ToLower. It strips everything before the first lowercase letter,
			// including leading digits, and any trailing run of characters other than letters and
			// digits, so "  SetFPS 30 " becomes "setfps 30".
			Regex digitHeadRegex = new Regex ("(^[^a-z]*)|([^a-z0-9]*$)");
			// Digits, '-', '_' and ',' belong to the command word, so "debuglog,gta 1" yields
			// "debuglog,gta" and only text after the first other character, usually a space,
			// becomes arguments; "setfps30" is one word and matches no command.
			Regex artCodeRegex = new Regex ("(^[a-z0-9\\-_,]*)");
			// Two optionally negative integers joined by '-', such as "3-7" or "-2--5".
			Regex intervalRegex = new Regex ("^\\-?[0-9]+-\\-?[0-9]+$");
			Regex intRegex = new Regex ("^\\-?[0-9]+$");

			// Lowercasing first lets HandleCommand compare against lowercase literals, and any
			// keys or values carried inside the command word arrive lowercased.
			cmd = cmd.ToLower ();
			cmd = digitHeadRegex.Replace (cmd, string.Empty);

			string mainCmd = artCodeRegex.Match (cmd).Groups [0].Value;
			// Argument text begins at the character that ended the command word; for "setfps 30"
			// it is " 30".
			string argCmd = cmd.Substring (mainCmd.Length);
			// Adjacent separators produce empty pieces, which match neither regex below and are
			// dropped.
			string[] args = argCmd.Split (new char[]{ ',', ' ' });

			List<int> intArgs = new List<int> ();
			foreach (string strArg in args) {
				string intArg = System.Text.RegularExpressions.Regex.Replace (strArg, "(^[^[^0-9]*)|([^0-9]*$)", string.Empty);
				intArg = System.Text.RegularExpressions.Regex.Replace (strArg, " ", string.Empty);
				if (intervalRegex.IsMatch (intArg)) {
					// Searching from index 1 skips a leading minus sign, so in "-2--5" the
					// separator is the '-' at index 2, giving bounds -2 and -5.
					int separator = intArg.IndexOf ('-', 1);
					// int.Parse throws OverflowException for digit runs outside the int range, and
					// that exception leaves DealCommand uncaught.
					int startIndex = int.Parse (intArg.Substring (0, separator));
					int endIndex = int.Parse (intArg.Substring (separator + 1));
					// Reversed bounds are swapped, so "-2--5" still expands to -5, -4, -3, -2.
					if (startIndex > endIndex) {
						int tmpIndex = endIndex;
						endIndex = startIndex;
						startIndex = tmpIndex;
					}
					for (int i = startIndex; i <= endIndex; i++) {
						// Values already present are skipped, so intArgs keeps distinct numbers in
						// first-seen order: "1,3-4,3" gives [1, 3, 4].
						if (!intArgs.Contains (i)) {
							intArgs.Add (i);
						}
					}
				} else if (intRegex.IsMatch (intArg)) {
					int tmpInt = int.Parse (intArg);
					if (!intArgs.Contains (tmpInt)) {
						intArgs.Add (tmpInt);
					}
				}
			}

			// HandleCommand sees only the command word and the numeric list; any non-numeric
			// argument text is discarded here.
			return HandleCommand (mainCmd, intArgs);
		}

		/// <summary>
		/// The first matching branch wins. Plain commands use ==, while those carrying data in the
		/// word use StartsWith with a trailing ',' or '_'. Branches such as getsubs, crash, showb,
		/// showint and showrv act but leave handled false, so they return false and show no alert.
		/// </summary>
		private static bool HandleCommand (string mainCmd, List<int> intArgs)
		{
			bool handled = false;
			string alertTitle = string.Empty;
			string alertMessage = string.Empty;
			if (mainCmd == "buyfree") {
				//test buy item free
				AY_IAPMgr.isTestMode = true;
				handled = true;
			} else if (mainCmd == "buyfreeclose") {
				//close buy item free
				AY_IAPMgr.isTestMode = false;
				handled = true;
			} else if (mainCmd.StartsWith ("debuginterval_")) {
				//debuginterval_INTER_10 set ad debug interval
				string adType = mainCmd.Split (new char[]{ '_' }) [1];
				// The ad type is the second '_' piece of the lowercased word, so
				// "debuginterval_inter_10" gives "inter" and later pieces are not read. The stored
				// interval is the first numeric argument, or 60 when there is none.
				AY_DebugForAY.Log (logTag, "AY_Backdoor ad_type: " + adType);
				int intervalNum = 60;
				if (intArgs != null && intArgs.Count > 0) {
					intervalNum = intArgs [0];
				}
				// Stored in the "sys" class under a key built from the ad type; the
				// rmdebuginterval_ branch deletes the same key.
				AY_Data.SetInt ("sys", "debug_interval_" + adType, intervalNum);
				handled = true;
			} else if (mainCmd.StartsWith ("rmdebuginterval_")) {
				//rmdebuginterval_INTER_10 remove ad debug interval
				string adType = mainCmd.Split (new char[]{ '_' }) [1];
				AY_DebugForAY.Log (logTag, "AY_Backdoor ad_type: " + adType);
				AY_Data.DeleteKey ("sys", "debug_interval_" + adType);
				handled = true;
			} else if (mainCmd.StartsWith ("debugnofirst_")) {
				//debugnofirst_INTER_10 set no first ad debug interval
				string adType = mainCmd.Split (new char[]{ '_' }) [1];
				AY_DebugForAY.Log (logTag, "AY_Backdoor ad_type: " + adType);
				int intervalNum = 60;
				if (intArgs != null && intArgs.Count > 0) {
					intervalNum = intArgs [0];
				}
				// Uses the same parsing as debuginterval_ but a separate key, which
				// rmdebugnofirst_ removes.
				AY_Data.SetInt ("sys", "debug_no_first_seconds_" + adType, intervalNum);
				handled = true;
			} else if (mainCmd.StartsWith ("rmdebugnofirst_")) {
				//rmdebugnofirst_INTER_10 remove no first ad debug interval
				string adType = mainCmd.Split (new char[]{ '_' }) [1];
				AY_DebugForAY.Log (logTag, "AY_Backdoor ad_type: " + adType);
				AY_Data.DeleteKey ("sys", "debug_no_first_seconds_" + adType);
				handled = true;
			} else if (mainCmd == "resolution") {
				//show current resolution
				string resStr = string.Format ("screen: {0}x{1} dpi:{2}", Screen.width, Screen.height, Screen.dpi);
				// The canvas size line is added only when a canvas root is found; it uses the root
				// RectTransform's sizeDelta.
				if (AY_Utils.GetCanvasRoot () != null) {
					resStr += string.Format ("\ncanvas: {0}x{1}", AY_Utils.GetCanvasRoot ().GetComponent<RectTransform> ().sizeDelta.x,
						AY_Utils.GetCanvasRoot ().GetComponent<RectTransform> ().sizeDelta.y);
				}
				resStr += "\nsmartBannerHeight: " + AY_AdsUtils.GetADBannerHeight ();
				alertTitle = "Resolution";
				alertMessage = resStr;
				handled = true;
			} else if (mainCmd == "chartboostid") {

			} else if (mainCmd == "did") {
				//show device id and group index
				alertTitle = "DeviceId";
				alertMessage = string.Format ("did:{0}\ngroup:{1}", AY_Utils.GetDeviceId (), AY_AlphaBeta.GetUserGroup ());
				handled = true;
			} else if (mainCmd == "uuid") {
				//show device uuid
				alertTitle = "DeviceUuid";
				alertMessage = AY_Utils.GetDeviceUuid ();
				handled = true;
			} else if (mainCmd == "fbuid") {
				//show device fbuid
				string uid;
				// A null or empty Facebook user id is replaced by placeholder text, so the alert
				// always has a message.
				if (!string.IsNullOrEmpty (AY_Facebook.GetUserId ())) {
					uid = AY_Facebook.GetUserId ();
				} else {
					uid = "Can't get fbuId";
				}
				AY_DebugForAY.Log (logTag, "fbuid: " + uid);
				alertTitle = "fbuId";
				alertMessage = uid;
				handled = true;
			} else if (mainCmd == "debuglog") {
				//open debug log when release   or   debuglog,XXX  or   debuglog,XXX,YYY
				//set log on release
				int releaseMode = 1;
				// Exact equality keeps bare "debuglog" apart from the "debuglog," prefix branch
				// below. The first argument, default 1, goes to AY_RalbeVex.SetDebug.
				if (intArgs != null && intArgs.Count > 0) {
					releaseMode = intArgs [0];
				}
				AY_RalbeVex.SetDebug (releaseMode);
				handled = true;
			} else if (mainCmd.StartsWith ("debuglog,")) {
				//set log key enable
				string[] cmds = mainCmd.Split (new char[]{ ',' });
				// Every comma piece after "debuglog" is a log key: "debuglog,gta,ads 0" disables
				// "gta" and "ads". Any positive argument, or none, enables them, and a "gta" key
				// also switches the uploader's debug flag.
				if (cmds.Length >= 2) {
					string[] keys = new string[cmds.Length - 1];
					System.Array.Copy (cmds, 1, keys, 0, keys.Length);
					int releaseMode = 1;
					if (intArgs != null && intArgs.Count > 0) {
						releaseMode = intArgs [0];
					}
					AY_DebugForAY.SetLogEnable (keys, releaseMode > 0);
					if (keys.Contains ("gta")) {
						AY_GTA_Uploader.SetDebug (releaseMode > 0);
					}
					handled = true;
				}
			} else if (mainCmd == "showfps") {
				//show fps or not   show fps: 1   hide: 0
				int show = 0;
				// Only a positive first argument shows the counter; with no argument it is hidden.
				if (intArgs != null && intArgs.Count > 0) {
					show = intArgs [0];
				}
				AY_FPSInfo.ShowFPS (show > 0);
				handled = true;
			} else if (mainCmd == "setfps") {
				//set fps   60 default
				int fpsValue = 60;
				if (intArgs != null && intArgs.Count > 0) {
					fpsValue = intArgs [0];
				}
				// The first argument, default 60, is written unchecked to
				// Application.targetFrameRate.
				Application.targetFrameRate = fpsValue;
				handled = true;
			} else if (mainCmd == "buildtime") {
				//show build time
				string buildTime = RalbeVexSettings.GetBuildTime ();
				alertTitle = "Build Info";
				alertMessage = string.Format ("Time: {0}\nCommit: {1}\nCloudId: {2}",
					RalbeVexSettings.GetBuildTime (),
					RalbeVexSettings.GetBuildCommit (),
					RalbeVexSettings.GetBuildCloudId ());
				handled = true;
			} else if (mainCmd == "sandbox") {
				//set sandbox mode
				int sandboxMode = 1;
				if (intArgs != null && intArgs.Count > 0) {
					sandboxMode = intArgs [0];
				}
				// The first argument, default 1, is stored as the "sandbox" value in "sys".
				AY_Data.SetInt ("sys", "sandbox", sandboxMode);
				handled = true;
			} else if (mainCmd.StartsWith ("getdata,")) {
				//get data
				string[] commands = mainCmd.Split (new char[]{ ',' });
				// "getdata,sys" logs the whole JSON node of class "sys", and "getdata,sys,key"
				// logs one string value. The output goes to AY_LogHelper, so the alert shows only
				// the default text.
				if (commands.Length == 2) {
					AY_LogHelper.AddLog (AY_Data.GetJsonNode (commands [1]).ToString ());
					handled = true;
				} else if (commands.Length > 2) {
					AY_LogHelper.AddLog (AY_Data.GetString (commands [1], commands [2]));
					handled = true;
				}
			} else if (mainCmd.StartsWith ("setdata,")) {
				//set data string  key value
				string[] commands = mainCmd.Split (new char[]{ ',' });
				// Needs a class, key and value, as in "setdata,sys,key,value". Pieces after the
				// fourth are ignored, and the value can hold only the lowercase characters the
				// command word allows.
				if (commands.Length > 3) {
					AY_Data.SetString (commands [1], commands [2], commands [3]);
					handled = true;
				}
			} else if (mainCmd.StartsWith ("getdat,")) {
				//get data class json
				string[] commands = mainCmd.Split (new char[]{ ',' });
				if (commands.Length >= 2) {
					// A first argument of 0, or none, selects projectJsonNode; any other value
					// selects persistentJsonNode. A missing class or node leaves the command
					// unhandled.
					int persistent = 0;
					if (intArgs != null && intArgs.Count > 0) {
						persistent = intArgs [0];
					}
					DataClass dataClass = AY_Data.GetDataClass (commands [1]);
					if (dataClass != null) {
						JSONNode jsonNode = persistent == 0 ? dataClass.projectJsonNode : dataClass.persistentJsonNode;
						if (jsonNode != null) {
							alertTitle = commands [1];
							alertMessage = jsonNode.ToString (" ");
							handled = true;
						}
					}
				}
			} else if (mainCmd == "resetproduct") {
				//rest all unconsumable item, it will buy unconsumable item repeatedly when call it
				AY_IAPMgr.RestAllUnConsumableProduct ();
				handled = true;
			} else if (mainCmd == "ver") {
				//cloud version
				alertTitle = "ver";
				alertMessage = AY_Data.GetString ("appcfg", "ver_string");
				handled = true;
			} else if (mainCmd == "admobteston") {
				handled = true;
			} else if (mainCmd == "admobtestoff") {
				handled = true;
			} else if (mainCmd == "getsubs") {
				AY_LogHelper.AddLog (AY_ItemMgr.GetSubScriptionItemValidityString ());
			} else if (mainCmd == "iossharesecret") {
				// Shows the stored "appparams" value "ios_verify_password" in the alert, where
				// Copy puts it on the clipboard.
				string sharedSecret = AY_Data.GetString ("appparams", "ios_verify_password");

				alertTitle = "Shared Secret";
				alertMessage = sharedSecret;
				handled = true;
			} else if (mainCmd == "rvsimulate") {
				//whether use reward video simulater
				int rvSimulate = 1;
				if (intArgs != null && intArgs.Count > 0) {
					rvSimulate = intArgs [0];
				}
				AY_Data.SetInt ("sys", "reward_video_simulate", rvSimulate);
				handled = true;
			} else if (mainCmd == "setorientation") {
				if (intArgs != null && intArgs.Count > 0) {
					int orientation = intArgs [0];
					// Clamped to 0..5 before the cast to ScreenOrientation, so 9 becomes 5 and -1
					// becomes 0.
					if (orientation < 0) {
						orientation = 0;
					}
					if (orientation > 5) {
						orientation = 5;
					}
					Debug.Log ("orientation before set: " + Screen.orientation);
					Screen.orientation = (ScreenOrientation)orientation;
					handled = true;
				}
			} else if (mainCmd.StartsWith ("setmads,")) {
				string[] cmds = mainCmd.Split (new char[]{ ',' });
				if (cmds.Length > 1) {
					// The setmads, setmadrv and setmadb branches each store only the second comma
					// piece, lowercased, under their own "sys" key.
					AY_Data.SetString ("sys", "debug_mads", cmds [1]);
					handled = true;
				}
			} else if (mainCmd.StartsWith ("setmadrv,")) {
				string[] cmds = mainCmd.Split (new char[]{ ',' });
				if (cmds.Length > 1) {
					AY_Data.SetString ("sys", "debug_madrv", cmds [1]);
					handled = true;
				}
			} else if (mainCmd.StartsWith ("setmadb,")) {
				string[] cmds = mainCmd.Split (new char[]{ ',' });
				if (cmds.Length > 1) {
					AY_Data.SetString ("sys", "debug_madb", cmds [1]);
					handled = true;
				}
			} else if (mainCmd.StartsWith ("setgroup,")) {
				string[] cmds = mainCmd.Split (new char[]{ ',' });
				if (cmds.Length > 1) {
					AY_AlphaBeta.SetUserGroup (cmds [1]);
					handled = true;
				}
			} else if (mainCmd == "setbannerbg") {
				//set banner bg height
				if (intArgs != null && intArgs.Count > 0) {
					int bgHeight = intArgs [0];
					AY_ADBannerBG.SetADBannerBGHeight (bgHeight);
					handled = true;
				}
			} else if (mainCmd == "openoverlay") {
				AY_Notification.OpenOverlayPermission ();
				handled = true;
			} else if (mainCmd == "clearkeychain") {
				AY_Keychain.ClearKeychain ();
				handled = true;
			} else if (mainCmd == "showupdate") {
				Dictionary<string, string> urlConfig = new Dictionary<string, string> ();
				// Builds the config passed to OpenAdUrl: ad id "0", the app id from "appcfg" and
				// an empty ad method.
				urlConfig.Add ("adid", "0");
				urlConfig.Add ("aid", AY_Data.GetString ("appcfg", "aid"));
				urlConfig.Add ("ad_method", string.Empty);
				AY_Utils.OpenAdUrl (urlConfig);
				handled = true;
			} else if (mainCmd == "exception") {
				Debug.Log ("test_performance_reporting");
				try {
					// Throwing and catching at once yields a real stack trace for the custom
					// exception report without stopping the app.
					throw new System.Exception ("test_performance_reporting");
				} catch (System.Exception e) {
					Crashlytics.RecordCustomException ("my exception", "thrown exception", e.StackTrace);
				}
				handled = true;
			} else if (mainCmd == "crash") {
				Crashlytics.Crash ();
			} else if (mainCmd == "showb") {
				AY_AdsMgr.ShowBanner ("default", "game", false);
			} else if (mainCmd == "showint") {
				AY_AdsMgr.ShowInterstitial ("default");
			} else if (mainCmd == "showrv") {
				AY_AdsMgr.ShowRewardAd ("default", null);
			} else if (mainCmd == "getabt") {
				// The alert lists the A/B config of each placement key, then the limit flag and
				// remaining reward-video count for the shop, main and game-over placements.
				string[] keys = {
					"RewardVideo_Shop",
					"RewardVideo_MainInterface",
					"RewardVideo_Gameover",
					"Interstitial_LevelPass",
					"Interstitial_GameAwake",
					"Interstitial_GameStart",
					"BannerAd",
					"global"
				};
				string abKeyResult = string.Empty;
				for (int i = 0; i < keys.Length; i++) {
					abKeyResult += string.Format ("\n{0}: {1}", keys [i], AY_PolyAD.GetAbtConfig (keys [i]));
				}
				bool isTimeLimited;
				int leftTimes;
				int shopLimitTimes;
				AY_AdsUtils.GetRewardVideoLeftCount ("RewardVideo_Shop", out isTimeLimited, out leftTimes, out shopLimitTimes);
				abKeyResult += string.Format ("\nshopTimeLimited:{0} shopLeftTimes:{1}", isTimeLimited, leftTimes);
				bool mainTimeLimited;
				int mainLeftTimes;
				int mainLimitTimes;
				AY_AdsUtils.GetRewardVideoLeftCount ("RewardVideo_MainInterface", out mainTimeLimited, out mainLeftTimes, out mainLimitTimes);
				abKeyResult += string.Format ("\nmainTimeLimited:{0} mainLeftTimes:{1}", mainTimeLimited, mainLeftTimes);
				bool gameTimeLimited;
				int gameLeftTimes;
				int gameLimitTimes;
				AY_AdsUtils.GetRewardVideoLeftCount ("RewardVideo_Gameover", out gameTimeLimited, out gameLeftTimes, out gameLimitTimes);
				abKeyResult += string.Format ("\ngameTimeLimited:{0} gameLeftTimes:{1}", gameTimeLimited, gameLeftTimes);
				handled = true;
				// Only the message is set, so the alert title stays empty; the fallback below
				// applies only when both are empty.
				alertMessage = abKeyResult;

				Debug.Log(abKeyResult);
			}
			if (handled) {
				// When a branch sets neither title nor message, a default title is used with the
				// message "name: True", e.g. "buyfree: True".
				if (string.IsNullOrEmpty (alertTitle) && string.IsNullOrEmpty (alertMessage)) {
					alertTitle = "AY_Backdoor";
					alertMessage = mainCmd + ": " + handled.ToString ();
				}
				// The Copy action copies alertMessage as captured by the closure; OK has no
				// action.
				AY_Utils.OpenAlertDialog (alertTitle, alertMessage, "Copy", "OK", () => {
					AY_Utils.CopyToClipboard (alertMessage);
				}, null);
				// Every handled command except "did" sends the test-device event.
				if (mainCmd != "did") {
					AY_GTA.TrackeventMarkTestDevice ();
				}
			}
			AY_DebugForAY.Log (logTag, "AY_Backdoor handle cmd: " + handled);
			return handled;
		}
	}
}
