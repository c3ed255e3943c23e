/*
 * Adapts the PolyBaseApi and PolyADSDK ad SDK to the AY_BaseAds interface for banner, interstitial
 * and reward video ads. Construction settles privacy consent first. Each consent path ends by
 * initializing the SDK, setting isUpSDKInited and running InitPolyAdConfig, which wires SDK
 * callbacks to the base class's On* hooks. Show and hide requests go straight to PolyBaseApi, and
 * results come back asynchronously through those callbacks. Two static flags carry reward video
 * click and grant state from ShowRewardAd through the SDK events to the close callback, which
 * turns them into one reward state code.
 */
using System;
using RalbeVex.Public;
using UnityEngine;
using Polymer;
using SimpleJSON;

namespace RalbeVex.Private
{
	public class AY_PolyAD : AY_BaseAds
	{
		/// <summary>
		/// Set once a consent path has run initPolyAdSDK; stays false while the privacy callbacks
		/// are still pending.
		/// </summary>
		public static bool isUpSDKInited = false;
	
		/// <summary>
		/// The constructor overwrites this each time, so it points to the most recently constructed
		/// adapter.
		/// </summary>
		public static AY_PolyAD instance = null;

		public const string bannerPlaceId = "BannerAd";
		private static string interstitialPlaceId;
		private static string rewardPlaceId;

		public const string Interstitial_LevelPass = "Interstitial_LevelPass";
		public const string Interstitial_GameAwake = "Interstitial_GameAwake";
		public const string Interstitial_GameStart = "Interstitial_GameStart";

		public const string global_Config = "global";
		
		/// <summary>
		/// Both flags are reset by ShowRewardAd and read by RewardDidClose, so they describe only
		/// the current reward ad.
		/// </summary>
		private static bool rewardVideoClick = false;
		private static bool rewardVideoGiven = false;
		public const string PROVIDER_POLYAD = "p";
		public override string adProvider
		{
			get
			{
				return "polyad";
			}
		}
		public override string adProviderShort
		{
			get
			{
				return PROVIDER_POLYAD;
			}
		}

		public AY_PolyAD(AdType _adType = AdType.BANNER | AdType.INTERSTITIAL | AdType.REWARD_VIDEO )
		{
			instance = this;
			supportAdType = _adType;
			AY_DebugForAY.LogFormat("ads","AY_PolyAD: " + supportAdType);
			// When privacy status has not started or has failed, an EU-user check must come first,
			// so initialization is deferred to isEuropeanUserCallback.
			if(PolyBaseApi.getAccessPrivacyInfoStatus() == UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusNotStart
				|| PolyBaseApi.getAccessPrivacyInfoStatus() == UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusFailed)
			{
				PolyBaseApi.isEuropeanUnionUser(isEuropeanUserCallback);
			}
			else
			{
				PolyBaseApi.initPolyAdSDK();
				isUpSDKInited = true;
				InitPolyAdConfig();
			}

		}

		/// <summary>
		/// Non-EU users skip the consent step and initialize at once; EU users go through
		/// notifyAccessPrivacyInfoStatus first.
		/// </summary>
		private void isEuropeanUserCallback(bool result, string msg)
		{
			if (result)
			{
				PolyBaseApi.notifyAccessPrivacyInfoStatus(accessPrivacyInforCallback);
			}
			else
			{
				PolyBaseApi.initPolyAdSDK();
				isUpSDKInited = true;
				InitPolyAdConfig();
			}
		}

		/// <summary>
		/// The SDK is initialized whatever consent result is returned; the result is only logged.
		/// </summary>
		private void accessPrivacyInforCallback(UPConstant.UPAccessPrivacyInfoStatusEnum result, string msg)
		{
			PolyBaseApi.initPolyAdSDK();
			isUpSDKInited = true;
			Debug.Log("===> accessPrivacyInforCallback Event result: " + result + "," + msg);
			AY_DebugForAY.LogFormat("ads","===> accessPrivacyInforCallback Event result: " + result + "," + msg);
			InitPolyAdConfig();
		}

		/// <summary>
		/// Must run after initPolyAdSDK: it sets the package name from appcfg data, hooks ad events
		/// and reward load results, sends A/B test inputs and registers ShowExitAd to run on quit.
		/// </summary>
		void InitPolyAdConfig()
		{
			PolyBaseApi.setManifestPackageName(AY_Data.GetString("appcfg", "target_package_id", string.Empty));
			AddEvent();
			PolyBaseApi.setRewardVideoLoadCallback(RewardAdLoadSuccess, RewardAdLoadFailed);
			InitAbtConfigJson();
			AY_Helper.AddOnQuit("polyad_exit", ShowExitAd, 1);

		}
		public static void InitAbtConfigJson()
		{
			// Sends the device id, whether the current level is above 1, and the remove-ads flag
			// encoded as 1 or 0.
			PolyBaseApi.initAbtConfigJson(AY_Utils.GetDeviceId(), AY_GTA.TrackeventGetCurLevel() > 1, AY_AdsUtils.IsRemoveAds() ? 1 : 0, "", "", -1,null);
		}
		/// <summary>
		/// Returns null when the SDK has no config for placeId or when the text fails to parse,
		/// because parse errors are swallowed.
		/// </summary>
		public static JSONNode GetAbtConfig(string placeId)
		{
			string config = PolyBaseApi.getAbtConfig(placeId);
			JSONNode abtJson = null;
			if (!string.IsNullOrEmpty(config))
			{
				try
				{
					abtJson = JSONNode.Parse(config, true);
				}
				catch
				{
				}
			}
			return abtJson;
		}
		/// <summary>
		/// Always reports success; whether the banner actually appears is signalled later through
		/// BannerDidShow.
		/// </summary>
		public override bool ShowBanner(string adTag, bool isSlience = false)
		{
			base.ShowBanner(adTag, isSlience);
			PolyBaseApi.showBannerAdAtBottom(bannerPlaceId);
			return true;
		}

		public override void HideBanner(bool isSlience = false)
		{
			// The SDK call is skipped when the base class does not consider the banner shown, and
			// errors from removing it are ignored.
			if( ! isBannerShow ){
				return;
			}
			
			base.HideBanner(isSlience);
			
			try
			{
				PolyBaseApi.removeBannerAdAt(bannerPlaceId);
			}
			catch
			{
			}
			
		}

		public override float GetBannerHeight(RectTransform destTransform)
		{
			// Converts a 50 dp banner to pixels (dp × dpi / 160) and scales it to the target
			// height. For example, dpi 320 gives 100 px, and with a 2000 px screen and a 1000-unit
			// canvas the result is 100 / 2000 × 1000 = 50.
			int bannerHeight = 50;
			float m_Height = bannerHeight * UnityEngine.Screen.dpi / 160f;
			float destHeight = (float)UnityEngine.Screen.height;
			// Falls back to the canvas root height, and to the raw screen height when neither is
			// available.
			if (destTransform != null)
			{
				destHeight = destTransform.rect.height;
			}
			else if (AY_Utils.GetCanvasRoot() != null)
			{
				destHeight = AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().rect.height;
			}
			return m_Height / UnityEngine.Screen.height * destHeight;
		}

		/// <summary>
		/// 插屏，全屏广告
		/// </summary>
		public override bool ShowInterstitial(string _adTag = Interstitial_LevelPass)
		{
			// Base bookkeeping and the SDK show call run only when an ad is ready for this tag;
			// otherwise false is returned.
			if (PolyBaseApi.isInterstitialReady(_adTag))
			{
				base.ShowInterstitial(_adTag);
				PolyBaseApi.showIntersitialAd(_adTag);
				return true;
			}
			return false;
		}

		public override bool IsInterstitialReady(string _adTag = Interstitial_LevelPass)
		{
			return PolyBaseApi.isInterstitialReady(_adTag);
		}

		public override bool IsRewardAdLoaded()
		{
			return PolyBaseApi.isRewardReady();
		}

		public override void ShowRewardAd(Action<int> callback, string _adTag = Interstitial_GameAwake)
		{
			base.ShowRewardAd(callback, _adTag);
			// Clearing the flags before showing keeps a previous ad's click or grant from counting
			// for this one.
			rewardVideoClick = false;
			rewardVideoGiven = false;
			PolyBaseApi.showRewardAd(_adTag);
		}

		public void ShowExitAd()
		{
			Debug.Log("PolyADSDK.onBackPressed");
			// Hands the back press to the SDK; the exit ad callbacks were cleared to null in
			// AddEvent.
			PolyBaseApi.onBackPressed();
		}

		private void RewardAdLoadSuccess(string str1, string str2)
		{
			AY_DebugForAY.LogFormat("ads", "RewardAdLoadSuccess str1:{0} str2:{1}", str1, str2);
			OnRewardAdLoaded();
		}
		/// <summary>
		/// Only logs; no base hook is told of the failure.
		/// </summary>
		private void RewardAdLoadFailed(string str1, string str2)
		{
			AY_DebugForAY.LogFormat("ads", "RewardAdLoadFailed str1:{0} str2:{1}", str1, str2);
		}

		private void AddEvent()
		{
			// Each assignment replaces any earlier handler on these static SDK delegates, so only
			// the latest adapter receives events.
			PolyADSDK.AvidlySDKInitFinishedCallback = SDKInitFinished;

			PolyADSDK.AvidlyInterstitialDidClickCallback = InterstitialDidClick;
			PolyADSDK.AvidlyInterstitialDidCloseCallback = InterstitialDidClose;
			PolyADSDK.AvidlyInterstitialDidShowCallback = InterstitialDidShow;
			PolyADSDK.AvidlyBannerDidShowCallback = BannerDidShow;
			PolyADSDK.AvidlyBannerDidClickCallback = BannerDidClick;
			PolyADSDK.AvidlyBannerDidRemoveCallback = BannerDidRemove;
			PolyADSDK.AvidlyRewardDidOpenCallback = RewardDidOpen;
			PolyADSDK.AvidlyRewardDidClickCallback = RewardDidClick;
			PolyADSDK.AvidlyRewardDidCloseCallback = RewardDidClose;
			PolyADSDK.AvidlyRewardDidGivenCallback = RewardDidGiven;
			PolyADSDK.AvidlyRewardDidAbandonCallback = RewardDidAbandon;

			PolyADSDK.AvidlyExitAdDidShowCallback = null;
			PolyADSDK.AvidlyExitAdDidClickCallback = null;
			PolyADSDK.AvidlyExitAdDidClickMoreCallback = null;
			PolyADSDK.AvidlyExitAdOnExitCallback = null;
			PolyADSDK.AvidlyExitAdOnCancelCallback = null;
		}

		private void SDKInitFinished(bool retBool, string retString)
		{
			Debug.Log("sdkInitFinishedCallback retBool: " + retBool + " retString: " + retString);
		}

		private void InterstitialDidClick(string str1, string str2)
		{
			Debug.Log("InterstitialDidClick str1:" + str1 + " str2: " + str2);
			
			OnInterstitialLeftApplication ();
		}

		private void InterstitialDidClose(string str1, string str2)
		{
			Debug.Log("InterstitialDidClose str1:" + str1 + " str2: " + str2);
			
			OnInterstitialClosed (null);
		}

		private void InterstitialDidShow(string str1, string str2)
		{
			Debug.Log("InterstitialDidShow str1:" + str1 + " str2: " + str2);
			
			OnInterstitialOpened ();
		}

		private void BannerDidShow(string str1, string str2)
		{
			Debug.Log("BannerDidShow str1:" + str1 + " str2: " + str2);
			
			OnBannerOpened ();
		}

		private void BannerDidClick(string str1, string str2)
		{
			Debug.Log("BannerDidClick str1:" + str1 + " str2: " + str2);
			
			OnBannerClicked ();
		}

		private void BannerDidRemove(string str1, string str2)
		{
			Debug.Log("BannerDidRemove str1:" + str1 + " str2: " + str2);
			
			OnBannerHided ();
		}

		private void RewardDidOpen(string str1, string str2)
		{
			Debug.Log("RewardDidOpen str1:" + str1 + " str2: " + str2);
			
			OnRewardAdOpened ();
		}

		private void RewardDidClick(string str1, string str2)
		{
			Debug.Log("RewardDidClick str1:" + str1 + " str2: " + str2);
			rewardVideoClick = true;
			OnRewardAdClick ();
		}

		private void RewardDidClose(string str1, string str2)
		{
			Debug.Log("RewardDidClose str1:" + str1 + " str2: " + str2);

			// Granted and clicked gives 3, granted only gives 0, and any case without a grant,
			// clicked or not, gives 1.
			int rewardState = 1;
			if(rewardVideoClick && rewardVideoGiven)
			{
				rewardState = 3;
			}
			else if(rewardVideoGiven)
			{
				rewardState = 0;
			}
			OnRewardAdComplete (rewardState, null);
		}

		private void RewardDidGiven(string str1, string str2)
		{
			Debug.Log("RewardDidGiven str1:" + str1 + " str2: " + str2);
			
			// Only records the grant; the reward is reported when RewardDidClose runs.
			rewardVideoGiven = true;
		}

		/// <summary>
		/// Only logs; the reward flags are left unchanged.
		/// </summary>
		private void RewardDidAbandon(string str1, string str2)
		{
			Debug.Log("RewardDidAbandon str1:" + str1 + " str2: " + str2);

		}
	}
}
