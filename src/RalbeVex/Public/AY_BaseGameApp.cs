using UnityEngine;
using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// Base of the game's app component. The SDK reaches the game through it: notification taps,
    /// redeem actions the SDK does not handle itself, notification conditions and texts, version
    /// updates and month-card deliveries. The virtuals are the game's hooks; their defaults here
    /// handle nothing.
    /// </summary>
    public class AY_BaseGameApp : MonoBehaviour
    {
        private static AY_BaseGameApp instance;

        [SerializeField]
        private bool m_NotificationEnabled = true;
        [SerializeField]
        private NotifyParams m_NotifyParams = new NotifyParams();

        public static AY_BaseGameApp GetInstance()
        {
            return instance;
        }

        protected void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Hands a redeem or mail action to the game. False when there is no game or it does not
        /// know the action.
        /// </summary>
        public static bool DealRedeemActionInter(JSONNode actionJson)
        {
            if (instance == null)
            {
                return false;
            }
            return instance.DealRedeemAction(actionJson);
        }

        /// <summary>
        /// Text styling for notifications with an image.
        /// </summary>
        public static NotifyParams GetNotifyParams()
        {
            return instance == null ? new NotifyParams() : instance.m_NotifyParams;
        }

        /// <summary>
        /// Whether notifications are on before the player has chosen.
        /// </summary>
        public static bool GetNotificationEnabled()
        {
            return instance == null ? true : instance.m_NotificationEnabled;
        }

        /// <summary>
        /// Called by AY_RalbeVex.Init in the first run after the app's version changed.
        /// </summary>
        internal static void OnVersionUpdateInter()
        {
            if (instance != null)
            {
                instance.OnVersionUpdate();
            }
        }

        /// <summary>
        /// The game's own veto on a notification subgroup that passed the SDK's checks.
        /// </summary>
        public virtual bool CheckNotifyMatchCondition(NotifyDataSubGroup notifyDataSubGroup)
        {
            return true;
        }

        /// <summary>
        /// Called after a month card was bought and recorded.
        /// </summary>
        public virtual void OnMonthCardPurchaseDelivered(string iapKey)
        {
        }

        /// <summary>
        /// The JSON source of the notification the app was opened from (empty when none);
        /// isResume is true when the app came back from the background. True when handled.
        /// </summary>
        public virtual bool DealWithNotificationSource(string notificationSource, bool isResume)
        {
            return false;
        }

        /// <summary>
        /// Fills {0} of LevelAnswer notifications.
        /// </summary>
        public virtual string GetCurrentLevelAnswer()
        {
            return string.Empty;
        }

        /// <summary>
        /// Seconds left in the flash sale, 0 when none runs.
        /// </summary>
        public virtual int GetFlashSaleLeftTime()
        {
            return 0;
        }

        /// <summary>
        /// True while the game cannot have an update prompt over it.
        /// </summary>
        public virtual bool IsUpdateDialogCannotShow()
        {
            return false;
        }

        protected virtual bool DealRedeemAction(JSONNode actionJson)
        {
            return false;
        }

        protected virtual void OnVersionUpdate()
        {
        }
    }
}
