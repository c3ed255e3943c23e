/*
 * Serializable wrapper saved as one JSON object; InitDatas makes sure its list exists after
 * loading or creating it.
 */
namespace RalbeVex.Public
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class AY_MonthCardDatas
    {
        public List<AY_MonthCardData> monthCardDatasList;

        public void InitDatas()
        {
            if (this.monthCardDatasList == null)
            {
                this.monthCardDatasList = new List<AY_MonthCardData>();
            }
        }
    }
}
