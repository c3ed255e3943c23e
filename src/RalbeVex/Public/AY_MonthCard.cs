/*
 * Keeps the purchased month-card records in memory, saves them as JSON in ay_monthcard_datas.json,
 * and turns them into daily reward mails. The static constructor loads the file, or starts an
 * empty container, before any member runs. A purchase goes from PurchaseMonthCard to
 * AY_IAPMgr.Purchase, and DeliverMonthCardPurchase then adds a record and saves.
 * GenerateRewardMail is pulled by the mail system and saves again, because producing mails
 * advances each record's last-gain date.
 */
namespace RalbeVex.Public
{
    using RalbeVex.Private;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class AY_MonthCard
    {
        private static AY_MonthCardDatas monthCardDatas;
        private const string monthCardDatasFile = "ay_monthcard_datas.json";
        /// <summary>
        /// Set while a purchase is in flight and cleared only inside the purchase callback; while
        /// it is set, PurchaseMonthCard answers 3.
        /// </summary>
        private static bool purchaseBusying = false;

        static AY_MonthCard()
        {
            string str = AY_File.ReadFromFile("ay_monthcard_datas.json");
            if (!string.IsNullOrEmpty(str))
            {
                monthCardDatas = JsonUtility.FromJson<AY_MonthCardDatas>(str);
            }
            else
            {
                monthCardDatas = new AY_MonthCardDatas();
            }
            // Whether the data was loaded or freshly created, monthCardDatasList is non-null after
            // this, so the loops below can iterate it.
            monthCardDatas.InitDatas();
            // Refreshes the month-card mail list ten realtime seconds after this class is first
            // used.
            AY_Helper.PerformWithDelayRealtime(10f, () => AY_Mail.UpdateMonthCardMailList(true), -1);
        }

        public static void DeliverMonthCardPurchase(string iapKey, string purchaseTime, string varName, int varValue, int effectPeriod)
        {
            // Records are only appended, so buying the same key again adds a second record instead
            // of extending the first.
            monthCardDatas.monthCardDatasList.Add(new AY_MonthCardData(iapKey, purchaseTime, varName, varValue, effectPeriod));
            SaveMonthCardDatas();
            if (AY_BaseGameApp.GetInstance() != null)
            {
                AY_BaseGameApp.GetInstance().OnMonthCardPurchaseDelivered(iapKey);
            }
        }

        internal static List<AY_MailData> GenerateRewardMail()
        {
            List<AY_MailData> list = new List<AY_MailData>();
            foreach (AY_MonthCardData data in monthCardDatas.monthCardDatasList)
            {
                foreach (AY_MailData data2 in data.GenerateRewardMail())
                {
                    list.Add(data2);
                }
            }
            // Saving only when mails were produced keeps the advanced lastGainDateSec of each
            // record; with no mails, nothing changed.
            if (list.Count > 0)
            {
                SaveMonthCardDatas();
            }
            return list;
        }

        /// <summary>
        /// Answers from the first record with this key that still has rewards to give, or 0 if
        /// there is none.
        /// </summary>
        public static int GetRewardRemainDays(string iapKey)
        {
            foreach (AY_MonthCardData data in monthCardDatas.monthCardDatasList)
            {
                if (data.iapKey.Equals(iapKey) && !data.AllRewardCompleted())
                {
                    return data.RewardRemainDays();
                }
            }
            return 0;
        }

        private static bool HasEffectlyMonthCard(string iapKey)
        {
            foreach (AY_MonthCardData data in monthCardDatas.monthCardDatasList)
            {
                if (data.iapKey.Equals(iapKey) && !data.AllRewardCompleted())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Callback codes: 3 when another purchase is in progress, 6 when an unfinished card with
        /// this key exists, otherwise whatever code AY_IAPMgr returns.
        /// </summary>
        public static void PurchaseMonthCard(string iapKey, System.Action<int> callback, string developerPayload = "")
        {
            if (purchaseBusying)
            {
                if (callback != null)
                {
                    callback(3);
                }
            }
            else if (HasEffectlyMonthCard(iapKey))
            {
                if (callback != null)
                {
                    callback(6);
                }
            }
            else
            {
                purchaseBusying = true;
                // Wraps the caller's callback so the busy flag is cleared first, whatever the
                // result.
                System.Action<int> action = ret => {
                    purchaseBusying = false;
                    if (ret == 0)
                    {
                        // A result of 0 also refreshes the month-card mails.
                        AY_Mail.UpdateMonthCardMailList(true);
                    }
                    if (callback != null)
                    {
                        callback(ret);
                    }
                };
                AY_IAPMgr.Purchase(iapKey, action, developerPayload);
            }
        }

        /// <summary>
        /// Unlike HasEffectlyMonthCard, which checks rewards already granted, this checks the
        /// clock: it is false while any record with this key has not yet passed the start of its
        /// last reward day.
        /// </summary>
        public static bool IsDateNowValid(string iapKey)
        {
            foreach (AY_MonthCardData data in monthCardDatas.monthCardDatasList)
            {
                if (data.iapKey.Equals(iapKey) && !data.AllRewardSent())
                {
                    return false;
                }
            }
            return true;
        }

        private static void SaveMonthCardDatas()
        {
            // The whole container is written each time, so the file always holds every record.
            string str = JsonUtility.ToJson(monthCardDatas);
            AY_DebugForAY.Log("mail", "SaveMonthCardDatas: " + str);
            AY_File.WriteToFile("ay_monthcard_datas.json", str, true);
        }
    }
}
