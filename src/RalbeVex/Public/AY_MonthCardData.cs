/*
 * Holds one month-card purchase and its reward progress, serialized by JsonUtility as part of the
 * saved list. A card starts on the local date of purchase and grants one reward per day for
 * effectPeriodDays days, each due at gainHour:gainMinute. lastGainDateSec marks the last day
 * already turned into a mail, so GenerateRewardMail only emits the days after it, up to the
 * present.
 */
namespace RalbeVex.Public
{
    using RalbeVex.Private;
    using SimpleJSON;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class AY_MonthCardData
    {
        public string iapKey;
        public string purchaseTime;
        public string varName;
        public int varValue;
        /// <summary>
        /// This is the seconds value AY_Utils.GetUtcDtSec gives for the purchase date; it and
        /// lastGainDateSec are read back through AY_Utils.GetReadableTime.
        /// </summary>
        public int effectDateSec;
        public int effectPeriodDays;
        /// <summary>
        /// Stays 0 until the first mail is generated; any value before effectDateSec is treated the
        /// same as 0.
        /// </summary>
        public int lastGainDateSec;
        public int gainHour;
        public int gainMinute;

        public AY_MonthCardData(string _iapKey, string _purchaseTime, string _varName, int _varValue, int _effectPeriod)
        {
            this.iapKey = _iapKey;
            this.purchaseTime = _purchaseTime;
            this.varName = _varName;
            this.varValue = _varValue;
            this.effectPeriodDays = _effectPeriod;
            this.effectDateSec = AY_Utils.GetUtcDtSec(DateTime.Now.Date);
            this.gainHour = 0;
            this.gainMinute = 0;
        }

        public bool AllRewardCompleted()
        {
            // True once the last reward day has been mailed; for example, a 30-day card starting
            // on day D is complete when lastGainDateSec reaches D+29.
            return (this.lastGainDateSec >= AY_Utils.GetUtcDtSec(this.GetLastRewardDate()));
        }

        public bool AllRewardSent()
        {
            // Depends on time alone: true as soon as the clock passes the start of the last reward
            // day, whether or not its mails were generated.
            return ((DateTime.Now - this.GetLastRewardDate()).TotalSeconds > 0.0);
        }

        public List<AY_MailData> GenerateRewardMail()
        {
            DateTime time;
            List<AY_MailData> rewardMailDataList = new List<AY_MailData>();
            if (this.lastGainDateSec < this.effectDateSec)
            {
                this.lastGainDateSec = 0;
            }
            if (this.lastGainDateSec == 0)
            {
                // The first mail is due on the purchase day itself, at the gain time the
                // constructor set to midnight.
                time = AY_Utils.GetReadableTime(this.effectDateSec).Add(new TimeSpan(this.gainHour, this.gainMinute, 0));
            }
            else
            {
                // Later mails start on the day after the last granted day, at the gain time.
                time = AY_Utils.GetReadableTime(this.lastGainDateSec).AddDays(1.0).Add(new TimeSpan(this.gainHour, this.gainMinute, 0));
            }
            DateTime lastRewardDateTime = this.GetLastRewardDateTime();
            DateTime generateTime = time;
            // Stops at the card's last reward time or at the present, whichever comes first.
            // Example: a 3-day card from day D with gain time 00:00, no mails yet, and now at D+1
            // 12:00 yields mails for D and D+1; lastGainDateSec ends at D+1, and D+2 comes on a
            // later call.
            while ((generateTime <= lastRewardDateTime) && (generateTime <= DateTime.Now))
            {
                this.lastGainDateSec = AY_Utils.GetUtcDtSec(generateTime.Date);
                // The id pairs the key with the day, so each day of a card gets a distinct id.
                string mailId = $"{this.iapKey}.{this.lastGainDateSec}";
                string mailTitle = string.Empty;
                string description = string.Format(AY_LocalizationForAY.localizationInfo.MonthcardMessageFormat.Replace('"', '\''), this.varValue);
                // Builds a one-element attachment array:
                // [{"action":"get_item","item_name":varName,"value":varValue}].
                JSONNode node = JSONNode.Parse("[]", true);
                node[0]["action"] = "get_item";
                node[0]["item_name"] = this.varName;
                node[0]["value"].AsInt = this.varValue;
                // While the month-card mail list is still empty, every mail is stamped with the
                // current time; otherwise each mail carries its own reward time.
                int generateDateSec = AY_Utils.GetUtcDtSec(this.GetRightDate(rewardMailDataList, generateTime));
                AY_MailData item = new AY_MailData(MailSource.MonthCard, string.Empty, mailId, mailTitle, description, node.ToString(), generateDateSec);
                rewardMailDataList.Add(item);
                generateTime = generateTime.AddDays(1.0);
            }
            return rewardMailDataList;
        }

        private DateTime GetRightDate(List<AY_MailData> mailDataList, DateTime rewardDateTime)
        {
            return ((AY_Mail.MailDatas.monthCardMailList.Count != 0) ? rewardDateTime : DateTime.Now);
        }

        public DateTime GetLastRewardDateTime()
        {
            return this.GetLastRewardDate().Add(new TimeSpan(this.gainHour, this.gainMinute, 0));
        }

        private DateTime GetLastRewardDate()
        {
            // Offset effectPeriodDays-1 days from the start date; a period of 1 makes the start
            // date itself the last day.
            return AY_Utils.GetReadableTime(this.effectDateSec).AddDays((double) (this.effectPeriodDays - 1));
        }

        public int RewardRemainDays()
        {
            if (this.lastGainDateSec < this.effectDateSec)
            {
                // With nothing granted yet, counting from the day before the start gives the full
                // period, for example 30 for a 30-day card.
                return (this.GetLastRewardDate() - AY_Utils.GetReadableTime(this.effectDateSec).AddDays(-1.0)).Days;
            }
            // Counts the days still to grant after the last granted one; for example, 24 when day
            // D+5 of a 30-day card from D has been granted.
            return (this.GetLastRewardDate() - AY_Utils.GetReadableTime(this.lastGainDateSec)).Days;
        }
    }
}
