using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using AY = RalbeVex.Private.AY_DebugForAY;
using SimpleJSON;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;
using Math = System.Math;

namespace RalbeVex.Public {
	/// <summary>
	/// The manager of notification.
	/// </summary>
	public class AY_NotificationManager {
		/// <summary>
		/// The notify datas.
		/// </summary>
		private static NotifyDatas notifyDatas;

		/// <summary>
		/// Inits the <see cref="RalbeVex.Public.AY_NotificationManager"/> class.
		/// </summary>
		static AY_NotificationManager() {
			// Loaded once per process; if the asset is missing, notifyDatas stays null and Init
			// registers nothing.
			TextAsset txt = Resources.Load<TextAsset>("Data/notify_datas");
			if (txt != null) {
				string json = txt.text;
				notifyDatas = JsonUtility.FromJson<NotifyDatas>(json);
			}
		}

		/// <summary>
		/// Init this instance.
		/// </summary>
		public static void Init() {
			// when the game goes to background, notifications are rescheduled
			if (notifyDatas != null) {
				// The callback runs on every pause change; only the true (going to background)
				// case reschedules.
				RalbeVex.Private.AY_Helper.AddOnSystem((pauseStatus) => {
					if (pauseStatus) {
						// Old ids are cleared before new ones are added, so a notification not
						// chosen this time does not linger from the previous pause.
						RemoveAllNotifications();
						AddAllNotification();
					}
				});
			}
		}

		/// <summary>
		/// Removes all notifications.
		/// </summary>
		public static void RemoveAllNotifications() {
			// Ids are assumed to run from 1 to maxNotifyId; a notifyId outside that range is never
			// removed here.
			for (int i = 1; i <= notifyDatas.maxNotifyId; i++) {
				AY_Notification.RemoveNotification(i);
			}
		}

		/// <summary>
		/// Adds all notification.
		/// </summary>
		public static void AddAllNotification() {
			List<NotifyData> needNotifyDatas = new List<NotifyData>();
			// Each group contributes at most one notification: the first matching subgroup wins.
			if (notifyDatas.notifyDataGroups != null && notifyDatas.notifyDataGroups.Length > 0) {
				foreach (NotifyDataGroup notifyDataGroup in notifyDatas.notifyDataGroups) {
					if (notifyDataGroup != null && notifyDataGroup.notifyDataSubGroups != null && notifyDataGroup.notifyDataSubGroups.Length > 0) {
						// Sorting a copy keeps the loaded array order untouched; lower
						// sortingOrder is checked first.
						List<NotifyDataSubGroup> notifyDataSubGroups = notifyDataGroup.notifyDataSubGroups.ToList();
						notifyDataSubGroups.Sort((x, y) => {
							return x.sortingOrder.CompareTo(y.sortingOrder);
						});
						foreach (NotifyDataSubGroup notifyDataSubGroup in notifyDataSubGroups) {
							if (notifyDataSubGroup != null && notifyDataSubGroup.notifyDatas != null && notifyDataSubGroup.notifyDatas.Length > 0) {
								bool isMatch = CheckNotifyMatchCondition(notifyDataSubGroup);
								// The game can only veto a subgroup that already passed the
								// built-in checks, never add one.
								if (isMatch && AY_BaseGameApp.GetInstance() != null) {
									isMatch = AY_BaseGameApp.GetInstance().CheckNotifyMatchCondition(notifyDataSubGroup);
								}
								if (isMatch) {
									// Random.Range with int bounds excludes the upper bound, so
									// idx is a valid index in 0..Length-1.
									int idx = notifyDataSubGroup.checkFlashSaleLeftTimeLess ? 0 : UnityEngine.Random.Range(0, notifyDataSubGroup.notifyDatas.Length);
									needNotifyDatas.Add(notifyDataSubGroup.notifyDatas[idx]);
									break;
								}
							}
						}
					}
				}
			}
			foreach (NotifyData item in needNotifyDatas) {
				// An empty ticker or title falls back to the app's display name from appcfg.
				string ticker = string.IsNullOrEmpty(item.notifyTicker) ? AY_Data.GetString("appcfg", "target_display_name", string.Empty) : item.notifyTicker;
				string title = string.IsNullOrEmpty(item.notifyTitle) ? AY_Data.GetString("appcfg", "target_display_name", string.Empty) : item.notifyTitle;
				string message = item.notifyMessage;
				// For LevelAnswer, notifyMessage is a format string whose {0} receives the current
				// answer, or empty when no game instance exists.
				if (item.notifyMessageFormat == NotifyMessageFormat.LevelAnswer) {
					message = string.Format(message, AY_BaseGameApp.GetInstance() == null ? string.Empty : AY_BaseGameApp.GetInstance().GetCurrentLevelAnswer());
				} else if (item.notifyMessageFormat == NotifyMessageFormat.FlashSaleLeftTime) {
					// FlashSaleLeftTime uses the text prepared in CheckNotifyMatchCondition; that
					// value is not serialized, so it only exists after that check ran.
					message = item.notifyFormatedMessage;
				}
				// The click payload always carries notify_id, merged into the item's own source
				// JSON when one is given.
				JSONNode jsonForClick = JSONNode.Parse("{}");
				if (string.IsNullOrEmpty(item.source)) {
					jsonForClick["notify_id"].AsInt = item.notifyId;
				} else {
					jsonForClick = JSONNode.Parse(item.source);
					jsonForClick["notify_id"].AsInt = item.notifyId;
				}
				// Only the weekday of the target day matters here; the clock time is picked from
				// the weekday or weekend fields.
				DateTime fireTime = DateTime.Now.AddDays(item.afterDays);
				int hour = item.weekdayHour;
				int minute = item.weekdayMinute;
				// DayOfWeek treats Saturday and Sunday as weekend; every other day uses the
				// weekday hour and minute.
				if (fireTime.DayOfWeek == DayOfWeek.Saturday || fireTime.DayOfWeek == DayOfWeek.Sunday) {
					hour = item.weekendHour;
					minute = item.weekendMinute;
				}
				AY.Log("notify", "Add notify: " + JsonUtility.ToJson(item));
				if (!string.IsNullOrEmpty(item.imageName)) {
					AY_Notification.AddNotificationWithImageName(title, message, ticker, AY_BaseGameApp.GetNotifyParams(), title, string.Empty, message, item.imageName, item.notifyId, item.afterDays, hour, minute, item.repeateMode, jsonForClick.ToString());
				} else {
					AY_Notification.AddNotification(title, message, ticker, message, item.notifyId, item.afterDays, hour, minute, item.repeateMode, jsonForClick.ToString());
				}
			}
		}

		/// <summary>
		/// Checks the notify match condition.
		/// </summary>
		/// <returns><c>true</c>, if notify match condition was checked, <c>false</c> otherwise.</returns>
		/// <param name="notifyDataSubGroup">Notify data sub group.</param>
		private static bool CheckNotifyMatchCondition(NotifyDataSubGroup notifyDataSubGroup) {
			// All enabled checks must pass; each flag is an extra condition, and a subgroup with
			// no flags always matches.
			bool result = true;
			if (result && notifyDataSubGroup.checkPurchased && !AY_AdsUtils.IsRemoveAds()) {
				result = false;
			}
			if (result && notifyDataSubGroup.checkUnpurchased && AY_AdsUtils.IsRemoveAds()) {
				result = false;
			}
			// A coin balance below hint_cost counts as "rest item less"; with the default cost of
			// 0 this check never passes.
			if (result && notifyDataSubGroup.checkRestItemLess && AY_ItemMgr.GetItemCount("coin") >= AY_Data.GetInt("appparams", "hint_cost", 0)) {
				result = false;
			}
			if (result && notifyDataSubGroup.checkRestItemGreaterEqual && AY_ItemMgr.GetItemCount("coin") < AY_Data.GetInt("appparams", "hint_cost", 0)) {
				result = false;
			}
			// The flash-sale check starts from false and only becomes true when the reminder would
			// fire inside the final window of the sale.
			if (result && notifyDataSubGroup.checkFlashSaleLeftTimeLess) {
				result = false;
				int flashSaleLeftTime = AY_BaseGameApp.GetInstance() == null ? 0 : AY_BaseGameApp.GetInstance().GetFlashSaleLeftTime();
				if (notifyDataSubGroup.notifyDatas.Length > 0 && flashSaleLeftTime > 0) {
					// only consider first data
					NotifyData notifyData = notifyDataSubGroup.notifyDatas[0];
					// Unlike AddAllNotification, this starts from midnight so the exact fire time
					// can be rebuilt from hour and minute.
					DateTime beginFireTime = DateTime.Now.Date.AddDays(notifyData.afterDays);
					int hour = notifyData.weekdayHour;
					int minute = notifyData.weekdayMinute;
					if (beginFireTime.DayOfWeek == DayOfWeek.Saturday || beginFireTime.DayOfWeek == DayOfWeek.Sunday) {
						hour = notifyData.weekendHour;
						minute = notifyData.weekendMinute;
					}
					DateTime fireTime = beginFireTime.Add(new TimeSpan(hour, minute, 0));
					// Seconds of sale still left when the notification fires. Example: 10 hours
					// left, fire in 7 hours gives 10800 seconds.
					double aheadSeconds = flashSaleLeftTime - (fireTime - DateTime.Now).TotalSeconds;
					// The window is given in hours; with a value of 5, 10800 seconds (3 h)
					// qualifies, while 0 or less means the sale ends before firing.
					if (aheadSeconds > 0 && aheadSeconds <= notifyDataSubGroup.checkFlashscaleLeftTimeLessValue * 3600) {
						// fire now
						int hourCount = Mathf.CeilToInt((float)aheadSeconds / 3600);
						if (hourCount > 0) {
							notifyData.notifyFormatedMessage = string.Format(notifyData.notifyMessage, hourCount, hourCount > 1 ? "hours" : "hour");
							result = true;
						}
					}
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Notify datas.
	/// </summary>
	[Serializable]
	public class NotifyDatas {
		/// <summary>
		/// The max notify identifier.
		/// </summary>
		public int maxNotifyId;
		/// <summary>
		/// The notify data groups.
		/// </summary>
		public NotifyDataGroup[] notifyDataGroups;
	}

	/// <summary>
	/// Notify data group.
	/// </summary>
	[Serializable]
	public class NotifyDataGroup {
		/// <summary>
		/// The group identifier. If we need distinguish data in different target, we can set group id as 'TAG_AB', 'TAG_A', 'TAG_B'
		/// </summary>
		public string groupId;
		/// <summary>
		/// The notify data sub groups.
		/// </summary>
		public NotifyDataSubGroup[] notifyDataSubGroups;
	}

	/// <summary>
	/// Notify data sub group.
	/// </summary>
	[Serializable]
	public class NotifyDataSubGroup {
		/// <summary>
		/// If true, the match condition should be purchased
		/// </summary>
		public bool checkPurchased;
		/// <summary>
		/// If true, the match condition should be unpurchased
		/// </summary>
		public bool checkUnpurchased;
		/// <summary>
		/// If true, the match condition should be restItem less value.
		/// </summary>
		public bool checkRestItemLess;
		/// <summary>
		/// If true, the match condition should be restItem greater or equal value.
		/// </summary>
		public bool checkRestItemGreaterEqual;
		/// <summary>
		/// If true, the match condition should be flash sale left time less value.
		/// </summary>
		public bool checkFlashSaleLeftTimeLess;
		/// <summary>
		/// The value of checked flash scale left time
		/// </summary>
		public int checkFlashscaleLeftTimeLessValue;
		/// <summary>
		/// The sorting order for sort. Lower values are checked first
		/// </summary>
		public int sortingOrder;
		/// <summary>
		/// The notify datas.
		/// </summary>
		public NotifyData[] notifyDatas;
	}

	/// <summary>
	/// Notify data.
	/// </summary>
	[Serializable]
	public class NotifyData {
		/// <summary>
		/// The notify identifier. Different notify data should has different notify id.
		/// </summary>
		public int notifyId;
		/// <summary>
		/// The notify ticker.
		/// </summary>
		public string notifyTicker;
		/// <summary>
		/// The notify title.
		/// </summary>
		public string notifyTitle;
		/// <summary>
		/// The notify message.
		/// </summary>
		public string notifyMessage;
		/// <summary>
		/// If there is format, this is formated message
		/// </summary>
		[NonSerialized]
		public string notifyFormatedMessage;
		/// <summary>
		/// The notify message format.
		/// </summary>
		public NotifyMessageFormat notifyMessageFormat;
		/// <summary>
		/// The after days. start notification before (afterDays * 24 hours)
		/// </summary>
		public int afterDays;
		/// <summary>
		/// use this hour for fire if weekday (1-5)
		/// </summary>
		public int weekdayHour;
		/// <summary>
		/// use this min for fire if weekday (1-5)
		/// </summary>
		public int weekdayMinute;
		/// <summary>
		/// use this hour for fire if weekend (6-0)
		/// </summary>
		public int weekendHour;
		/// <summary>
		/// use this min for fire if weekend (6-0)
		/// </summary>
		public int weekendMinute;
		/// <summary>
		/// The name of the image.
		/// </summary>
		public string imageName;
		/// <summary>
		/// The color of the text.
		/// </summary>
		public string textColor;
		/// <summary>
		/// The repeate mode. use INTERVAL to make message repeat
		/// </summary>
		public NotifyRepeatMode repeateMode;
		/// <summary>
		/// The source.
		/// </summary>
		public string source;
	}
}
