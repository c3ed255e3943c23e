/*
 * Stores in-game mail in four lists (local, remote, month card, FB invite), kept as JsonUtility
 * JSON in ay_maildatas.json. The static constructor loads or creates the lists. Init merges in
 * local mails from the Data/mail_datas resource whose date window covers now, plus month card
 * reward mails, and re-runs that merge whenever OnSystem gets a non-paused status. Remote mail
 * enters through UpdateRemoteMail. Reading a mail marks it read, saves it, and runs each entry in
 * its actions JSON through AY_Redeem and then AY_BaseGameApp. Additions dispatch
 * EVENT_RECEIVE_MAIL and save once per batch.
 */
using UnityEngine;
using RalbeVex.Private;
using System;
using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// Root object JsonUtility writes to and reads from the mail file. A list can come back null
    /// until InitMailDatas runs.
    /// </summary>
    [Serializable]
    public class AY_MailDatas
    {
        public System.Collections.Generic.List<AY_MailData> localMailList;
        public System.Collections.Generic.List<AY_MailData> remoteMailList;
        public System.Collections.Generic.List<AY_MailData> monthCardMailList;
        public System.Collections.Generic.List<AY_MailData> fbInviteMailList;

        /// <summary>
        /// Fills any null list so callers can iterate and add without checks. The static
        /// constructor calls it right after loading.
        /// </summary>
        public void InitMailDatas()
        {
            if (localMailList == null)
                localMailList = new System.Collections.Generic.List<AY_MailData>();
            if (remoteMailList == null)
                remoteMailList = new System.Collections.Generic.List<AY_MailData>();
            if (monthCardMailList == null)
                monthCardMailList = new System.Collections.Generic.List<AY_MailData>();
			if (fbInviteMailList == null)
				fbInviteMailList = new System.Collections.Generic.List<AY_MailData>();
        }

        public string ToString()
        {
            // Reports list sizes only and relies on InitMailDatas having filled every list.
            return string.Format("localMailList : {0}, remoteMailList : {1}, monthCardMailList : {2}, fbInviteMailList : {3}", localMailList.Count, remoteMailList.Count, monthCardMailList.Count, fbInviteMailList.Count);
        }

        public System.Collections.Generic.List<AY_MailData> GetMailList(MailSource mailSource)
        {
            if (mailSource == MailSource.Local)
                return localMailList;
            else if (mailSource == MailSource.Remote)
                return remoteMailList;
            else if (mailSource == MailSource.MonthCard)
                return monthCardMailList;
            else if (mailSource == MailSource.FBInvite)
                return fbInviteMailList;
            // Any MailSource other than the four handled returns null, which GetMailData and
            // HasUnreadMail check for.
            return null;
        }
    }

    /// <summary>
    /// Shape of the bundled Data/mail_datas resource: only local mails.
    /// </summary>
    [Serializable]
    public class AY_MailDatasResource
    {
        public System.Collections.Generic.List<AY_MailData> localMailList;
    }

    /// <summary>
    /// One mail. Dates are UTC seconds, and actions holds JSON array text that ReadMail parses.
    /// </summary>
    [Serializable]
    public class AY_MailData
    {
        public MailSource mailSource;
        public string mailType;
        public string mailId;
        public MailStatus mailStatus;
        public string title;
        public string message;
        public string actions;
        public int receiveDate;
        public int effectiveDate;
        public int expiredDate;
		public string fbID;

        public AY_MailData(MailSource _mailSource, string _mailType, string _mailId, string _title, string _message, string _actions)
        {
            mailSource = _mailSource;
            mailId = _mailId;
            mailType = _mailType;
            title = _title;
            message = _message;
            actions = _actions;
            // Stamps the current UTC second as receive date. effectiveDate and expiredDate stay 0.
            receiveDate = AY_Utils.GetUtcDtSec();
        }

		public AY_MailData(MailSource _mailSource, string _mailType, string _mailId, string _title, string _message, string _actions, string userFBID) :
		this(_mailSource, _mailType, _mailId, _title, _message, _actions)
		{
			// The chained constructor sets every other field first, including receive date now.
			fbID = userFBID;
		}

        public AY_MailData(MailSource _mailSource, string _mailType, string _mailId, string _title, string _message, string _actions, int _receiveDate)
        {
            mailSource = _mailSource;
            mailId = _mailId;
            mailType = _mailType;
            title = _title;
            message = _message;
            actions = _actions;
            // Takes the receive date as given instead of the current time.
            receiveDate = _receiveDate;
        }
    }

    public class AY_Mail
    {
        public const string logTag = "mail";
        public const string EVENT_RECEIVE_MAIL = "event_receive_mail";
        const string mailDatasFile = "ay_maildatas.json";
        /// <summary>
        /// Shared by all static members and non-null once the static constructor has run.
        /// </summary>
        static AY_MailDatas mailDatas;
        /// <summary>
        /// Cached after the first successful Resources.Load so later merges reuse it.
        /// </summary>
        static TextAsset localMailDatasTextAsset;

        public static AY_MailDatas MailDatas
        {
            get { return mailDatas; }
        }

        static AY_Mail()
        {
            // An empty or missing file yields a fresh AY_MailDatas. InitMailDatas then runs in
            // both cases.
            string jsonData = AY_File.ReadFromFile(mailDatasFile);
            if (!string.IsNullOrEmpty(jsonData))
            {
                mailDatas = JsonUtility.FromJson<AY_MailDatas>(jsonData);
            }
            else
                mailDatas = new AY_MailDatas();
            mailDatas.InitMailDatas();
        }

        public static void Init()
        {
            // Registers OnSystem with state STATE_START after the first merge.
            UpdateAllMailList();
            AY_Helper.AddOnSystem(logTag, OnSystem, (int)AY_Helper.AY_SystemState.STATE_START);
        }

        public static void UpdateRemoteMail(JSONNode inboxJSONNode)
        {
            AY_DebugForAY.LogFormat(logTag, "UpdateRemoteMail: {0}", inboxJSONNode==null?"null":inboxJSONNode.ToString());
            bool isSomethingChanged = false;
            // Null or empty input adds nothing. Only children that have an id and type "support"
            // are kept. Ids already in the remote list are skipped, so a repeated inbox adds
            // nothing twice. Actions are stored as the node's JSON text.
            if (inboxJSONNode != null && inboxJSONNode.Count > 0)
            {
                foreach (JSONNode childJSONNode in inboxJSONNode.Childs)
                {
                    if (childJSONNode["id"] != null && childJSONNode["type"] != null && childJSONNode["type"].Value == "support")  {
						
						string mailId = childJSONNode["id"].Value;

                        if (!HasRemoteMail(mailId))
                        {
                            AY_MailData remoteMailData = new AY_MailData(MailSource.Remote, childJSONNode["type"].Value, mailId, childJSONNode["title"].Value, childJSONNode["message"].Value, childJSONNode["actions"].ToString());
                            mailDatas.remoteMailList.Add(remoteMailData);
                            isSomethingChanged = true;
                        }
                    } 
                }
            }

            // One dispatch and one save cover all mails added in this call.
            if (isSomethingChanged)
            {
                AY_EventDispatcher.Instance.Dispatch(EVENT_RECEIVE_MAIL);
                SaveMailDatas();
            }
        }

        /// <summary>
        /// Collects unread mails in the order local, remote, month card, FB invite. The returned
        /// list is new, but its entries are the stored objects.
        /// </summary>
        public static System.Collections.Generic.List<AY_MailData> GetAllUnreadMail()
        {
            System.Collections.Generic.List<AY_MailData> mailList = new System.Collections.Generic.List<AY_MailData>();
            foreach(AY_MailData localData in mailDatas.localMailList)
            {
                if(localData.mailStatus == MailStatus.Unread)
                {
                    mailList.Add(localData);
                }
            }
            foreach(AY_MailData remoteData in mailDatas.remoteMailList)
            {
                if(remoteData.mailStatus == MailStatus.Unread)
                {
                    mailList.Add(remoteData);
                }
            }
            foreach(AY_MailData monthCardData in mailDatas.monthCardMailList)
            {
                if(monthCardData.mailStatus == MailStatus.Unread)
                {
                    mailList.Add(monthCardData);
                }
            }
            foreach(AY_MailData FBInviteData in mailDatas.fbInviteMailList)
            {
                if(FBInviteData.mailStatus == MailStatus.Unread)
                {
                    mailList.Add(FBInviteData);
                }
            }
            return mailList;
        }

        public static AY_MailData GetMailData(MailSource mailSource, string mailId)
        {
            // Linear search. Returns null for an unhandled source or an unknown id.
            var mailList = mailDatas.GetMailList(mailSource);
            if (mailList != null)
            {
                foreach (AY_MailData mailData in mailList)
                {
                    if (mailData.mailId.Equals(mailId))
                    {
                        return mailData;
                    }
                }
            }
            return null;
        }

		public static void ReadMail(MailSource mailSource, string mailId, Action callback)
		{
			ReadMail(GetMailData(mailSource, mailId), callback);
		}

        /// <summary>
        /// The mail is marked read and saved before its actions run, so it stays read even if they
        /// fail. Each action counts as an error only if both AY_Redeem and AY_BaseGameApp reject
        /// it. success needs at least one action and zero errors. Example: empty actions give
        /// success false and an "Error" alert. A null mail also ends in that alert.
        /// </summary>
        public static void ReadMail(AY_MailData mailData, Action callback)
        {
            bool success = false;
            bool hasAddItem = false;
            if (mailData != null)
            {
                mailData.mailStatus = MailStatus.Readed;
                SaveMailDatas();
                if (!string.IsNullOrEmpty(mailData.actions))
                {
                    JSONNode actionJSONNode = null;
                    try
                    {
                        actionJSONNode = JSONNode.Parse(mailData.actions);
                    }
                    catch (Exception e)
                    {
                        // A parse failure leaves actionJSONNode null, so success stays false.
                        Debug.LogError("MarkMailAsRead Parse Error: " + e.Message);
                    }

                    if (actionJSONNode != null && actionJSONNode.Count > 0)
                    {
                        // Sources other than the four listed fall back to GET_ITEM_SOURCE_REDEEM
                        // as the item source.
                        int dlogType = AY_ItemMgr.GET_ITEM_SOURCE_REDEEM; 
						if (mailData.mailSource == MailSource.Local)
                        {
                            dlogType = AY_ItemMgr.GET_ITEM_SOURCE_MAIL_LOCAL;
						}
						else if(mailData.mailSource == MailSource.Remote)
						{
							dlogType = AY_ItemMgr.GET_ITEM_SOURCE_MAIL_REMOTE;
						}
						else if (mailData.mailSource == MailSource.MonthCard)
						{
							dlogType = AY_ItemMgr.GET_ITEM_SOURCE_MAIL_MONTH_CARD;
						}
						else if (mailData.mailSource == MailSource.FBInvite)
						{
							dlogType = AY_ItemMgr.GET_ITEM_SOURCE_FB_INVITE;
						}

                        AY_DebugForAY.Log(logTag,"ReadMail:"+ mailData.actions);
                        int errorRedeem = 0;
                        foreach (JSONNode actionJSON in actionJSONNode.Childs)
                        {
                            string actionType = actionJSON["action"].Value;
                            if (actionType == "get_item")
                            {
                                hasAddItem = true;
                            }

                            int r = AY_Redeem.DealRedeemAction(actionJSON, dlogType) ? 0 : 1;

							if (r != 0)
								r = AY_BaseGameApp.DealRedeemActionInter(actionJSON) ? 0 : 1;
                            
							if (r != 0)
                                errorRedeem++;
                        }
                        if (errorRedeem == 0)
                        {
                            success = true;
                        }
                    }
                }
            }

			// The alert, and with it the callback, appear only when no action was "get_item".
			// Otherwise this method never invokes callback.
			if (!hasAddItem) {
				string title = success ? string.Empty : "Error";
				string msg = success ? "Success" : "Please contact us to fix it.";
				AY_Utils.OpenAlertDialog(title, msg, "OK", callback);
			}
        }

        /// <summary>
        /// Any non-empty result from AY_MonthCard.GenerateRewardMail is appended and counts as a
        /// change. Dispatch and save happen here only when saveNow is true; UpdateAllMailList
        /// passes false and does both itself.
        /// </summary>
        internal static bool UpdateMonthCardMailList(bool saveNow=false)
        {
            bool isSomethingChanged = false;
            var monthCardMailList = AY_MonthCard.GenerateRewardMail();
            if (monthCardMailList != null)
            {
                foreach (var monthCardMail in monthCardMailList)
                {
                    isSomethingChanged = true;
                    mailDatas.monthCardMailList.Add(monthCardMail);
                }
            }
            if(isSomethingChanged && saveNow)
            {
                AY_EventDispatcher.Instance.Dispatch(EVENT_RECEIVE_MAIL);
                SaveMailDatas();
            }
            return isSomethingChanged;
        }

        /// <summary>
        /// Returns true at the first unread mail in the chosen list.
        /// </summary>
        internal bool HasUnreadMail(MailSource mailSource)
        {
            var mailList = mailDatas.GetMailList(mailSource);
            if (mailList != null)
            {
                foreach (AY_MailData mailData in mailList)
                {
                    if (mailData.mailStatus == MailStatus.Unread)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false and adds no mail.
        /// </summary>
        internal static bool UpdateFBInviteMailList(bool saveNow=true)
        {
            bool isSomethingChanged = false;
            return isSomethingChanged;
        }

		/// <summary>
		/// Loads the resource once, parses a fresh copy each call, and adds each mail whose id is
		/// new and whose window effectiveDate &lt;= now &lt;= expiredDate holds. Example: window
		/// 100–200 at now 150 adds it with receive date 150. At now 250 it is skipped, and later
		/// calls skip it because its id is present.
		/// </summary>
		private static bool UpdateLocalMailList()
        {
            bool isSomethingChanged = false;
            if (localMailDatasTextAsset == null)
                localMailDatasTextAsset = Resources.Load<TextAsset>("Data/mail_datas");
            if (localMailDatasTextAsset != null)
            {
                string mailResourceJsonData = localMailDatasTextAsset.text;
                AY_MailDatasResource mailResource = JsonUtility.FromJson<AY_MailDatasResource>(mailResourceJsonData);
                if (mailResource != null && mailResource.localMailList != null)
                {
                    foreach (AY_MailData localMailData in mailResource.localMailList)
                    {
                        // Current UTC second, read once per resource mail.
                        int permanent = AY_Utils.GetUtcDtSec();

                        if (!HasLocalMail(localMailData.mailId) && localMailData.effectiveDate <= permanent && permanent <= localMailData.expiredDate)
                        {
                            localMailData.mailSource = MailSource.Local;
                            localMailData.receiveDate = permanent;
                            mailDatas.localMailList.Add(localMailData);
                            isSomethingChanged = true;
                        }
                    }
                }
            }
            return isSomethingChanged;
        }

        private static bool UpdateAllMailList()
        {
            // Both updates run before the test, so the month card merge happens even when local
            // mail changed.
            bool isSomethingChanged1 = UpdateLocalMailList();
            bool isSomethingChanged2 = UpdateMonthCardMailList(false);
            if (isSomethingChanged1 || isSomethingChanged2)
            {
                AY_EventDispatcher.Instance.Dispatch(EVENT_RECEIVE_MAIL);
                SaveMailDatas();
            }
            return isSomethingChanged1 || isSomethingChanged2;
        }

        /// <summary>
        /// Matches by id in the local list. HasRemoteMail below does the same for the remote list.
        /// </summary>
        private static bool HasLocalMail(string mailId)
        {
            if (mailDatas.localMailList != null)
            {
                foreach (AY_MailData localData in mailDatas.localMailList)
                {
                    if (localData.mailId.Equals(mailId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool HasRemoteMail(string mailId)
        {
            if (mailDatas.remoteMailList != null)
            {
                foreach (AY_MailData remoteData in mailDatas.remoteMailList)
                {
                    if (remoteData.mailId.Equals(mailId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        public static void PrintMailDatas()
        {
            // Logs the whole mail store as pretty-printed JSON at error level.
            Debug.LogError(JsonUtility.ToJson(mailDatas, true));
        }

        private static void SaveMailDatas()
        {
            // Serializes all four lists and overwrites the mail file.
            string jsonDatas = JsonUtility.ToJson(mailDatas);
            AY_DebugForAY.Log(logTag, "SaveMailDatas: " + jsonDatas);
            AY_File.WriteToFile(mailDatasFile, jsonDatas);
        }

        private static void OnSystem(bool pauseStatus)
        {
            // A false status means not paused, and the local and month card merge then runs again.
            if (!pauseStatus)
            {
                UpdateAllMailList();
            }
        }
    }
}
