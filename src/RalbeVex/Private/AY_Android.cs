/*
 * Wraps Android platform calls from Unity through JNI: native audio, alert dialogs and toasts,
 * mail and share intents, device and locale info, storage paths, clipboard and banner sizing.
 * Every method first checks whether it runs in the Windows or macOS editor and, if so, skips the
 * Java call and returns a placeholder or does nothing; on any other platform it calls the Java
 * side. The activity handle is fetched once in the static constructor and reused by most calls.
 * The Java class handles for dialogs and audio are created on first use and kept in static fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Private
{
	public class AY_Android
	{

		static string nativeAudioClassName = "com.histudiogames.nativeaudio.NativeAudio";
		/// <summary>
		/// Set by the static constructor and reused by every Java call that needs an activity or
		/// context; stays null in the Windows and macOS editors.
		/// </summary>
		static AndroidJavaObject currentActivity;
		/// <summary>
		/// Created on the first PlaySound or LoadSound call outside those editors, with the
		/// activity passed to its Java constructor.
		/// </summary>
		static AndroidJavaObject nativeAudioObject = null;
		/// <summary>
		/// Maps a sound name to the integer id returned by the Java LoadSound call; only ids other
		/// than -1 are stored.
		/// </summary>
		static Dictionary <string, int> soundsDic = new Dictionary<string, int>();
		

		static string nativeDialogClassName = "com.unity.nativedialog.NativeDialog";
		static AndroidJavaClass nativeDialogClass;

		static string AdSizeClassName = "com.google.android.gms.ads.AdSize";

		static string nativeInfoClassName = "com.unity.nativeinfo.NativeInfo";

		/// <summary>
		/// Runs once before the first static member is used, so the activity is cached before any
		/// other method here reads it.
		/// </summary>
		static AY_Android()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			}
		}

		/// <summary>
		/// Fetches the activity again when the cached value is null, so a caller gets a fresh
		/// handle if the static constructor's lookup returned null.
		/// </summary>
		public static AndroidJavaObject GetCurrentActivity()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				if (currentActivity == null) {
					AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
					currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				}
			}
			return currentActivity;
		}

		public static bool MoveTaskToBack()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				// Passes true to the Java moveTaskToBack, and returns whatever boolean Java
				// reports.
				return currentActivity.Call <bool>("moveTaskToBack", new object[]{ true });
				
			}
			return false;
		}

		/// <summary>
		/// Returns -1 in the editors, so callers can tell "no height available" apart from a real
		/// pixel count.
		/// </summary>
		public static int GetSmartBannerHeightPixel()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass rangesUtilsClass = new AndroidJavaClass (AdSizeClassName);
				// Takes the static SMART_BANNER size from the ads library and asks it for its
				// height in pixels for the current activity.
				AndroidJavaObject adSizeObj = rangesUtilsClass.GetStatic<AndroidJavaObject> ("SMART_BANNER");
				return adSizeObj.Call<int> ("getHeightInPixels", new object[]{currentActivity });
			}
			return -1;
		}
		

		/// <summary>
		/// The Java call returns an action id, and the callback registered under that id maps the
		/// reported status code to a button: 0 runs actionCancel, 1 runs actionOK, 2 runs
		/// actionNeutral. Any other code runs nothing, and a null action is skipped.
		/// </summary>
		public static void OpenAlertDialog(string title, string message
			, string okLabel , string cancelLabel, string neutralLabel
			, System.Action actionOK, System.Action actionCancel, System.Action actionNeutral)
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}

				// The receiver object is passed along so the Java dialog knows where to send the
				// button result back to Unity.
				int actionId = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", new object[]{ title, message, okLabel, cancelLabel, neutralLabel, AY_DialogHelper.unityReceiver });
				AY_DialogHelper.AddAction(actionId.ToString(), delegate(int statusCode) {
						if (statusCode == 0) {
							if(actionCancel != null)
							{
								actionCancel();
							}
						}else if (statusCode == 1) {
							if(actionOK != null)
							{
								actionOK();
							}
						}else if (statusCode == 2) {
							if(actionNeutral != null)
							{
								actionNeutral();
							}
						}
					}
				);
			}
		}

		/// <summary>
		/// Two-button form: status 0 runs actionCancel and 1 runs actionOK; a neutral code would be
		/// ignored here.
		/// </summary>
		public static void OpenAlertDialog(string title, string message
			, string okLabel , string cancelLabel
			, System.Action actionOK, System.Action actionCancel)
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}
				int actionId = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", new object[]{ title, message, okLabel, cancelLabel, AY_DialogHelper.unityReceiver });
				AY_DialogHelper.AddAction(actionId.ToString(), delegate(int statusCode) {
						if (statusCode == 0) {
							if(actionCancel != null)
							{
								actionCancel();
							}
						}else if (statusCode == 1) {
							if(actionOK != null)
							{
								actionOK();
							}
						}
					}
				);
			}
		}

		/// <summary>
		/// Single-button form: the callback runs actionCancel whatever status code comes back.
		/// </summary>
		public static void OpenAlertDialog(string title, string message
			, string cancelLabel, System.Action actionCancel)
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}
				int actionId = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", new object[]{ title, message, cancelLabel, AY_DialogHelper.unityReceiver });
				AY_DialogHelper.AddAction(actionId.ToString(), delegate(int statusCode) {
						if(actionCancel != null)
						{
							actionCancel();
						}
					}
				);
			}

		}

		public static void ShowToastText(string message)
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}
				
				nativeDialogClass.CallStatic ("ShowToastText",  new object[]{ message });
			}
		}
		

		/// <summary>
		/// A name that is not cached yet is only loaded and stored on this call, not played.
		/// Playback happens from the next call with the same name onward. If loading returns -1
		/// nothing is cached, so the next call tries the load again.
		/// </summary>
		public static void PlaySound (string soundName) {
			if (nativeAudioObject == null) {
				if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
					nativeAudioObject = new AndroidJavaObject (nativeAudioClassName, new object[]{ currentActivity });
				} else {
					Debug.Log ("PlaySound would not play sound in editor");
				}
			}

			if (nativeAudioObject != null) {
				if (!soundsDic.ContainsKey (soundName)) {
					int soundReturn = LoadSound (soundName);
					if (soundReturn != -1) {
						soundsDic.Add (soundName, soundReturn);
					}
				} else {
					nativeAudioObject.Call ("PlaySound", new object[]{ soundsDic [soundName] });
				}
			}
		}

		/// <summary>
		/// Builds the path passed to Java as "Resources/&lt;name&gt;.mp3"; for example "click"
		/// becomes "Resources/click.mp3". Returns -1 when no audio object exists, that is, in the
		/// editors.
		/// </summary>
		static int LoadSound (string soundName) {
			if (nativeAudioObject == null) {
				if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
					nativeAudioObject = new AndroidJavaObject (nativeAudioClassName, new object[]{ currentActivity });
				} else {
					Debug.Log ("LoadSound would not load sound in editor");
				}
			}
			if (nativeAudioObject != null) {
				string AUDIO_FOLDER = "Resources/{0}.mp3";
				return nativeAudioObject.Call<int> ("LoadSound", new object[]{ string.Format (AUDIO_FOLDER, soundName) });
			}
			return -1;
		}


		/// <summary>
		/// Builds an ACTION_SEND intent with type message/rfc822 and shows it through a chooser
		/// titled "Send Mail". Recipients, subject and body are added as extras only when non-null
		/// and non-empty, so an empty body sends no EXTRA_TEXT at all.
		/// </summary>
		public static void NativeMail ( string[] to, string subject, string body) {
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
				intentObject.Call<AndroidJavaObject> ("setAction", new object[]{ intentClass.GetStatic<string> ("ACTION_SEND") });
				intentObject.Call<AndroidJavaObject> ("setType", new object[]{ "message/rfc822" });

				if(to != null && to.Length >= 1)
				{
					intentObject.Call<AndroidJavaObject> ("putExtra", new object[]{ intentClass.GetStatic<string> ("EXTRA_EMAIL"), to });
				}
				
				if (!string.IsNullOrEmpty (subject)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", new object[]{ intentClass.GetStatic<string> ("EXTRA_SUBJECT"), subject });
				}
				if (!string.IsNullOrEmpty (body)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", new object[]{ intentClass.GetStatic<string> ("EXTRA_TEXT"), body });
				}

				AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", new object[]{intentObject, "Send Mail" });
				currentActivity.Call ("startActivity", new object[]{ chooser });
			}
		}

		/// <summary>
		/// Reads the country of the JVM default Locale; the editors get a fixed placeholder string
		/// instead of a real code.
		/// </summary>
		public static string GetCountryCode()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass LocaleClass = new AndroidJavaClass ("java/util/Locale");
				AndroidJavaObject LocaleObject = LocaleClass.CallStatic<AndroidJavaObject> ("getDefault");
				return LocaleObject.Call<string> ("getCountry");
			} else {
				return "Simulate US";
			}
		}

		/// <summary>
		/// Returns string.Empty in the editors; otherwise the string produced by the Java
		/// GetAndroidID helper.
		/// </summary>
		public static string GetDeviceId()
		{
			string result = string.Empty;
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass NativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				result = NativeInfoClass.CallStatic<string> ("GetAndroidID");
			}
			return result;
		}


		/// <summary>
		/// Returns string.Empty in the editors; otherwise the value from the Java
		/// GetGoogleAdvertiseID helper.
		/// </summary>
		public static string GetDeviceUuid()
		{
			string result = string.Empty;
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass NativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				result = NativeInfoClass.CallStatic<string> ("GetGoogleAdvertiseID");
			}
			return result;
		}

		public static void GotoAddGoogleAccount()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass NativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				NativeInfoClass.CallStatic ("StartAddGoogleAccountIntent");
			}
		}

		/// <summary>
		/// The Java value is divided by 1000 and truncated to int; for example 3,725,400 becomes
		/// 3725. Returns 0 in the editors.
		/// </summary>
		public static int GetElapsedRealtime()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass NativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				long result = NativeInfoClass.CallStatic<long> ("GetElapsedRealtime");
				return (int)(result / 1000);
			} else {
				return 0;
			}
		}

		/// <summary>
		/// Reads Settings.Secure "android_id" through the activity's ContentResolver, hashes it
		/// with AY_File.MD5Encrypt and upper-cases the result; the editors get "SIMULATOR".
		/// </summary>
		public static string GetAdmobDeviceId()
		{

			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");

				AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
				string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");
				return RalbeVex.Public.AY_File.MD5Encrypt(android_id).ToUpper();
			} else {
				return "SIMULATOR";
			}
		}

		/// <summary>
		/// Returns the absolute path of the app context's getFilesDir; the editors fall back to
		/// Application.persistentDataPath.
		/// </summary>
		public static string GetInternalStoragePath()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				var ApplicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");

				var internalStoragepath =  ApplicationContext.Call<AndroidJavaObject>("getFilesDir");
				var InternalPath = internalStoragepath.Call<string>("getAbsolutePath");
				return InternalPath;
			} else {
				return Application.persistentDataPath;
			}
		}

		public static string GetExternalStoragePath()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				var ApplicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");

				// Passing null to getExternalFilesDir asks Android for the root of the
				// app-specific external files directory rather than a typed subfolder.
				var externalStoragePath = ApplicationContext.Call<AndroidJavaObject>("getExternalFilesDir", null);
				var ExternalPath = externalStoragePath.Call<string>("getAbsolutePath");
				return ExternalPath;
			} else {
				return Application.persistentDataPath;
			}
		}

		public static void CopyToClipboard(string message)
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass NativeInfoClass = new AndroidJavaClass (nativeInfoClassName);
				NativeInfoClass.CallStatic ("CopyToClipboard", new object[]{ message });
			}
		}

		//https://docs.unity3d.com/ScriptReference/Android.AndroidJavaObject.html
		static void NativeShare(string[] packageNames, string message, string subject = "Choose to Share")
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
				intentObject.Call<AndroidJavaObject> ("setAction", new object[]{ intentClass.GetStatic<string> ("ACTION_SEND") });
				intentObject.Call<AndroidJavaObject> ("setType", new object[]{ "text/plain" });

				if (!string.IsNullOrEmpty (message)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", new object[]{ intentClass.GetStatic<string> ("EXTRA_TEXT"), message });
				}

				if (packageNames != null) {
					for (int i = 0; i < packageNames.Length; i++) {
						intentObject.Call<AndroidJavaObject> ("setPackage", new object[]{ packageNames [i] });
					}
				}

				AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", new object[]{intentObject, subject });
				currentActivity.Call ("startActivity", new object[]{ chooser });
			}
		}



		/// <summary>
		/// Treats an app as installed when the PackageManager returns a launch intent for the
		/// bundle id. A thrown Java exception is caught and logged, and leaves the intent null, so
		/// the method returns false; the editors also return false.
		/// </summary>
		static bool IsAppInstalled(string bundleID){
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
				AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject> ("getPackageManager");
				
				AndroidJavaObject appIntent = null;
				try{
					appIntent = packageManager.Call <AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
				}catch{
					Debug.Log(bundleID + " is not installed");
				}
				if (appIntent == null) {
					return false;
				}
				return true;
			}
			return false;
		}

	}
}
