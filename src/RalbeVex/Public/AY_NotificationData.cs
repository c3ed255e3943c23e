/*
 * Immutable record of one notification request, kept by AY_Notification so the request can be
 * rescheduled later. The text-only constructor turns null Android texts and a null iOS message
 * into empty strings and leaves the image, style and iOS title fields unset. The image constructor
 * normalizes only the Android texts and stores the image paths, style and iOS fields as given.
 * generateDate records the local time at which the request was made.
 */
namespace RalbeVex.Public
{
    using System;

    internal class AY_NotificationData
    {
        public AY_NotificationData(string mAndroidTitle, string mAndroidMessage, string mAndroidTicker, string miOSMessage, int mId, int mAfterDays, int mHour, int mMinute, NotifyRepeatMode mNotifyRepeatMode, string mNotificationSource)
        {
            this.notificationId = mId;
            this.androidTitle = (mAndroidTitle == null) ? string.Empty : mAndroidTitle;
            this.androidMessage = (mAndroidMessage == null) ? string.Empty : mAndroidMessage;
            this.androidTicker = (mAndroidTicker == null) ? string.Empty : mAndroidTicker;
            this.iosMessage = (miOSMessage == null) ? string.Empty : miOSMessage;
            this.afterDays = mAfterDays;
            this.hour = mHour;
            this.minute = mMinute;
            this.notifyRepeatMode = mNotifyRepeatMode;
            this.notificationSource = mNotificationSource;
            this.generateDate = DateTime.Now;
        }

        public AY_NotificationData(string mAndroidTitle, string mAndroidMessage, string mAndroidTicker, string mAndroidImagePath, NotifyParams mNotifyParams, string miOSTitle, string miOSSubTitle, string miOSMessage, string miOSAttachmentPath, int mId, int mAfterDays, int mHour, int mMinute, NotifyRepeatMode mNotifyRepeatMode, string mNotificationSource)
        {
            this.notificationId = mId;
            this.androidTitle = (mAndroidTitle == null) ? string.Empty : mAndroidTitle;
            this.androidMessage = (mAndroidMessage == null) ? string.Empty : mAndroidMessage;
            this.androidTicker = (mAndroidTicker == null) ? string.Empty : mAndroidTicker;
            this.andoridImagePath = mAndroidImagePath;
            this.notifyParams = mNotifyParams;
            this.iosTitle = miOSTitle;
            this.iosSubTitle = miOSSubTitle;
            this.iosMessage = miOSMessage;
            this.iosAttachmentPath = miOSAttachmentPath;
            this.afterDays = mAfterDays;
            this.hour = mHour;
            this.minute = mMinute;
            this.notifyRepeatMode = mNotifyRepeatMode;
            this.notificationSource = mNotificationSource;
            this.generateDate = DateTime.Now;
        }

        public int notificationId { get; private set; }

        public string androidTitle { get; private set; }

        public string androidMessage { get; private set; }

        public string androidTicker { get; private set; }

        /// <summary>
        /// Null for text-only requests; AY_Notification.SetEnableInternal reschedules through the
        /// image route only when this is non-empty.
        /// </summary>
        public string andoridImagePath { get; private set; }

        /// <summary>
        /// Null for text-only requests; the image route reads its colors, width offset and font
        /// name.
        /// </summary>
        public NotifyParams notifyParams { get; private set; }

        public string iosTitle { get; private set; }

        public string iosSubTitle { get; private set; }

        public string iosMessage { get; private set; }

        public string iosAttachmentPath { get; private set; }

        public int afterDays { get; private set; }

        public int hour { get; private set; }

        public int minute { get; private set; }

        public NotifyRepeatMode notifyRepeatMode { get; private set; }

        public string notificationSource { get; private set; }

        public DateTime generateDate { get; private set; }
    }
}
