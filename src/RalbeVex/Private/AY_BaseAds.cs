/*
 * Base class for ad providers: subclasses override the load and show calls and report SDK events
 * through the protected On... hooks. The base class tracks banner, reward and interstitial state
 * flags and the tag of the current ad, and sends analytics through AY_GTA and AY_AdsUtils. It also
 * dispatches banner_show, banner_hide, reward_ad_loaded and ad_interstitial_close events through
 * AY_EventDispatcher. An interstitial is shown with ShowInterstitial and cleared through
 * OnInterstitialClosed, which stores close timestamps and requests the next ad. A reward ad is
 * shown with ShowRewardAd and finished through OnRewardAdComplete, which grants the configured
 * item, reloads and calls the caller's callback once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using RalbeVex.Public;

namespace RalbeVex.Private
{
	public class AY_BaseAds
	{
		public virtual string adProvider {
			get {
				return string.Empty;
			}
		}
		public virtual string adProviderShort {
			get {
				return string.Empty;
			}
		}

		public virtual bool bannerSupported {
			get {
				return false;
			}
		}
		protected AdType supportAdType;

		/// <summary>
		/// When true, the banner show and hide hooks skip their event dispatches but still update
		/// the background and tracking.
		/// </summary>
		protected bool bannerSlience;
		private int anyKeyActionId;
		private string bannerTag;		

		protected bool isBannerShow = false;
		protected bool isBannerAlreadyShown = false;
		/// <summary>
		/// Cleared by each ShowBanner and set by OnBannerLoadFailed; the value is passed to the
		/// banner view and click tracking.
		/// </summary>
		public bool bannerLoadFailed = false;
		/// <summary>
		/// The base version only records the tag, silence flag and show intent, then returns false;
		/// overrides decide whether a banner was actually shown.
		/// </summary>
		public virtual bool ShowBanner( string adTag, bool isSlience )
		{
			AY_DebugForAY.Log("ads", "ShowBanner: " + adProvider);
			this.bannerTag = adTag;
			bannerSlience = isSlience;
			isBannerShow = true;
			bannerLoadFailed = false;
			return false;
		}

		/// <summary>
		/// Clears both banner flags before running OnBannerHided, so the hide hook sees the banner
		/// as no longer shown.
		/// </summary>
		public virtual void HideBanner(bool isSlience)
		{
			AY_DebugForAY.Log("ads", "HideBanner: " + adProvider);
			bannerSlience = isSlience;
			isBannerShow = false;
			isBannerAlreadyShown = false;
			OnBannerHided();
		}

		public virtual bool IsBannerAlreadyShow()
		{
			return isBannerAlreadyShown;
		}

		public virtual bool IsBannerShow()
		{
			return isBannerShow;
		}

		public virtual float GetBannerHeight(RectTransform destTransform = null)
		{
			return 0f;
		}

		public virtual void RefreshBanner()
		{
			
		}

		protected void OnBannerLoadFailed()
		{
			bannerLoadFailed = true;
		}

		/// <summary>
		/// Expected to run when the provider reports the banner as displayed; the current banner
		/// height, cast to int, goes with the show event.
		/// </summary>
		protected virtual void OnBannerOpened()
		{
			AY_DebugForAY.Log("ads", "OnBannerOpened: " + adProvider);
			isBannerAlreadyShown = true;
			AY_ADBannerBG.Show();
			if(!bannerSlience)
			{
				AY_EventDispatcher.Instance.Dispatch("adbanner_show",(int)this.GetBannerHeight());
			}
			AY_GTA.TrackeventAdView("banner", "admob", this.bannerTag, bannerLoadFailed);
		}

		protected virtual void OnBannerHided()
		{
			AY_ADBannerBG.Hide();
			if(!bannerSlience)
			{
				AY_EventDispatcher.Instance.Dispatch("adbanner_hide");
			}
		}

		protected virtual void OnBannerClicked()
		{
			AY_GTA.TrackeventAdClick("banner", "admob", this.bannerTag, bannerLoadFailed);
		}

//------------- Reward Ad API -----------------------
		public virtual void LoadRewardAds()
		{
			
		}
		public virtual bool IsRewardAdLoaded () {
			return false;
		}
		
		protected bool isRewardAdShowing = false;
		protected Action<int> rewardShowCallback = null;
		string rewardAdTag;
		/// <summary>
		/// The callback is stored until OnRewardAdComplete runs; a second call before completion
		/// replaces the earlier callback.
		/// </summary>
		public virtual void ShowRewardAd (Action<int> callback, string adTag )
		{
			rewardShowCallback = callback;
			this.rewardAdTag = adTag;
			isRewardAdShowing = true;
			AY_GTA.TrackeventSetCloseTag("ad_rv");
			AY_Helper.SetCheckViewVisible(true);
		}

		protected void OnRewardAdLoaded()
		{
			// Dispatches the loaded event only when this provider's short name appears in the
			// configured reward-ad order.
			if(AY_AdsMgr.GetRewardAdSort().Contains(adProviderShort))
			{
				AY_EventDispatcher.Instance.Dispatch("reward_ad_loaded");
			}
		}

		protected void OnRewardAdOpened()
		{
			AY_AdsUtils.RecordReardVideoAdShowed(adProvider, this.rewardAdTag);
		}

		protected void OnRewardAdClick()
		{
			AY_AdsUtils.RecordReardVideoAdClicked(adProvider, this.rewardAdTag);
		}

		/// <summary>
		/// When ret is 0 and both appparams "reward_var" and a positive "rv_reward" are set, that
		/// item and count are granted. Then the next reward ad is loaded and the state and tracking
		/// are reset. The ad counts as completed in the close record when ret is 0 or 3. The stored
		/// callback gets ret once and is then cleared, so a repeated completion does not call it
		/// again.
		/// </summary>
		public virtual void OnRewardAdComplete ( int ret, AdsReward adsReward )
		{
			AY_DebugForAY.Log("ads", "OnRewardAdComplete: " + ret);
			if(ret == 0)
			{
				string rewardItem = AY_Data.GetString("appparams", "reward_var", string.Empty);
				if(!string.IsNullOrEmpty(rewardItem))
				{
					int rewardCount = AY_Data.GetInt("appparams", "rv_reward", 0);
					if(rewardCount > 0)
					{
						AY_ItemMgr.ReceiveItem(rewardItem, rewardCount, null, 6);
					}
				}
			}

			LoadRewardAds ();


			AY_AdsUtils.SkipInterstitial(50);
			isRewardAdShowing = false;
			AY_AdsUtils.RecordReardVideoClosed(adProvider, this.rewardAdTag, (ret == 0 || ret == 3));
			AY_GTA.TrackeventClearCloseTag();
			AY_Helper.SetCheckViewVisible(false);
			if(rewardShowCallback != null)
			{
				rewardShowCallback(ret);
			}
			rewardShowCallback = null;
			
		}

		public virtual bool IsRewardAdShowing()
		{
			return isRewardAdShowing;
		}
		



//------------- Interstital API -----------------------
		protected string intersititialTag = string.Empty;
		protected bool isInterstitialShowing = false;

		protected string ADTYPE_INTERSTITIAL = "as";

		protected bool isInterstitialAlreadyShown = false;

		/// <summary>
		/// Also starts a coroutine on the AY_Helper instance that lets a key press close the
		/// interstitial after a 3 second delay; the base version returns false.
		/// </summary>
		public virtual bool ShowInterstitial ( string _adTag )
		{
			isInterstitialShowing = true;
			intersititialTag = _adTag;
			AY_GTA.TrackeventSetCloseTag("ad_s");
			AY_Helper.SetCheckViewVisible(true);
			//CloseInterstitialAutomatic
			AY_Helper.GetInstance().StartCoroutine(AddAnyKeyCloseInterstitialAutomatic( 3f ));

			return false;
		}

		public virtual void RequestInterstitial()
		{
			
		}

		public virtual bool IsInterstitialShowing ()
		{
			return isInterstitialShowing;
		}

		public virtual bool IsInterstitialReady ( string adTag )
		{
			return false;
		}

		/// <summary>
		/// Waits in real time, so a paused timeScale does not delay it. It then checks once per
		/// frame: a key press closes the interstitial if one is still showing, and the loop ends
		/// when a key is pressed or the interstitial is no longer showing.
		/// </summary>
		IEnumerator AddAnyKeyCloseInterstitialAutomatic( float waitForTime )
		{
			yield return new WaitForSecondsRealtime( waitForTime );
			while(true)
			{
				if(Input.anyKey)
				{
					if(isInterstitialShowing)
					{
						CloseInterstitialAutomatic();
					}					
					yield break;
				}
				if(!isInterstitialShowing)
				{
					yield break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Passes a null error to the close hook, so an automatic close still dispatches
		/// ad_interstitial_close.
		/// </summary>
		public virtual void CloseInterstitialAutomatic()
		{
			if(isInterstitialShowing)
			{
				AY_GTA.TrackeventAdDebug("close_inter_auto", this.adProvider, this.intersititialTag);
				AY_DebugForAY.LogFormat("ads", "CloseInterstitialAutomatic {0} {1}", this.adProvider, this.intersititialTag);
				OnInterstitialClosed(null);
			}

		}

		protected void OnInterstitialOpened()
		{
			isInterstitialAlreadyShown = true;

			AY_AdsUtils.RecordScreenAdShowed(this.adProvider, this.intersititialTag);
			AY_DebugForAY.LogFormat("ads", "{0} OnInterstitialOpened event received", this.adProvider);
		}

		/// <summary>
		/// Stores the current UTC second under both the global and the per-tag interstitial time
		/// keys and requests the next interstitial. It then clears both showing flags. The close
		/// event is dispatched only when error is null or empty.
		/// </summary>
		protected virtual void OnInterstitialClosed( string error )
		{
			AY_DebugForAY.LogFormat("ads", "{0} OnInterstitialClosed event received", this.adProvider);
			AY_GTA.TrackeventClearCloseTag();
			AY_Helper.SetCheckViewVisible(false);
			
			AY_Data.SetInt("sys", AY_AdsUtils.GetInterstitialTimeKey(), AY_Utils.GetUtcDtSec());
			AY_Data.SetInt("sys", AY_AdsUtils.GetTagInterstitialTimeKey(intersititialTag), AY_Utils.GetUtcDtSec(), true);
			
			RequestInterstitial();
			
			isInterstitialAlreadyShown = false;
			isInterstitialShowing = false;

			if(string.IsNullOrEmpty(error))
			{
				AY_EventDispatcher.Instance.Dispatch("ad_interstitial_close", this.intersititialTag);
			}
		}

		protected void OnInterstitialLeftApplication()
		{
			AY_AdsUtils.RecordScreenAdClicked(this.adProvider, this.intersititialTag);
			AY_DebugForAY.LogFormat("ads", "{0} OnInterstitialLeftApplication event received", this.adProvider);
		}
	}
}
