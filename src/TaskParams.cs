/*
 * Holds the task names and storage keys shared with TaskManager, plus a map from some task names
 * to integer ids. Task names match the names TaskManager compares against and the keys it saves
 * records under in the "taskrecorder" category. GetDefault turns a task name into the id that
 * TaskManager passes to GoodsManager.IncreaseCoin when a reward is paid.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskParams
{
    public const string COINS_ORIG = "CoinsOrig";
    public const string COINS_RATE_CMPL = "CoinsRateCmpl";
    public const string COINS_FB_SYNC = "CoinsFBSync";
    public const string COINS_FB_LIKE = "CoinsFBLike";
    public const string COINS_PACK_TUTOR_CMPL = "CoinsPackTutorCmpl";
    public const string COINS_PACK_NORMAL_CMPL = "CoinsPackNormalCmpl";
    public const string COINS_COME_BACK = "CoinsComeBack";
    /// <summary>
    /// Must stay equal to the "CoinsFirstWeek" literal in TaskManager, whose wrap-around reward
    /// logic tests that literal.
    /// </summary>
    public const string COINS_FIRST_WEEK = "CoinsFirstWeek";

    public const string COINS_MULTI_STAR = "CoinsMultiStar";
    public const string COINS_SINGLE_STAR = "CoinsSingleStar";

    public const string COINS_SPECIAL_EACH = "CoinsSpecialEach";
    public const string COINS_SPECIAL_CMPL = "CoinsSpecialCmpl";

    public const string COINS_LUCKY1 = "CoinsLucky1";
    public const string COINS_LUCKY2 = "CoinsLucky2";
    public const string COINS_FINISH_GAME = "CoinsFinishGame";

    public const string COINS_REMOVE_ADS = "CoinsRemoveAds";
    /// <summary>
    /// Same string as the key InitTaskInfos reads and InitExtraWordState writes for the 10th-level
    /// repeat count.
    /// </summary>
    public const string COINS_EXTRA_LEVEL_10_GOAL = "CoinsExtraLevel10";
    /// <summary>
    /// A static field rather than a const, so unlike its neighbours it cannot be used in a switch
    /// case label or an attribute argument.
    /// </summary>
    public static string COINS_EXTRA_LEVEL_10_CMPL = "CoinsExtraLevel10Cmpl";

    /// <summary>
    /// Must match the "CoinsExtraWords" literal that TaskManager checks in several places.
    /// </summary>
    public const string COINS_EXTRA_WORDS = "CoinsExtraWords";
    #region Export

    public const string LAST_LOGIN_DATE = "LastLoginDate";
    /// <summary>
    /// TaskManager writes DateTime.Now.ToString() under this key and reads it back with
    /// DateTime.TryParse.
    /// </summary>
    public const string LAST_DAILYREWARD_DATE = "LastDailyRewardDate";
    public const string LAST_DAILYREWARDMUL_DATE = "LastDailyRewardMultipleDate";
    public const string LAST_COMEBACK_DATE = "LastComebackDate";
    public const string LAST_JUDGETARGETCOINS_TIME = "LastJudgeTargetCoinsTime";
    public const string LAST_LIMITEDSALE_SHOW_TIME = "LastLimitedsaleShowTime";
    public const string LIMITEDSALE_DISPLAYED_END_TIME = "LimitedSaleDisplayedEndTime";
    public const string ON_BUYLIMIT_SALE = "OnBuyLimitSale";
    public const string LIMIT_SALE_LAST_SHOW = "LimitSaleLastShow";
    public const string TIME_DAY_TARGETCOINS = "TimeBuyTargetCoins";

    public const string LAST_FIRST_WEEK_POPED = "LastFirstWeekPoped";
    public const string LAST_COMEBACK_POPED = "LastComebackPoped";

    public const string LUCKY2_PROGRESS = "Lucky2Progress";


    public const string COINS_FB_SHARE = "CoinsFbShare";
    /// <summary>
    /// GetDefault maps this key to the id used for the extra share of multiplied rewards.
    /// </summary>
    public const string REWARD_AD_DOUBLE = "RewardAdDouble";

    public const string USER_NAME = "UserName";

    public const string DAILY_HAS_BEGAN = "DailyHasBegan";

    public const string DefaultName = "-Welcome-";
    /// <summary>
    /// The {0} placeholder is meant for string.Format.
    /// </summary>
    public const string UserNameFormat = "-{0}'s-";
    #endregion

    public const string BEGIN_SYNC_ID = "begin_sync_id";
    public const string SYNC_SUCCESS_ID = "sync_success_id";

    public const string DAILY_REWARD_CLAIMED_TODAY = "DailyRewardClaimedToday";
    public const string DAILY_REWARD_CLAIMED_TIME = "DailyRewardClaimedTime";

    public const string COLLECTION_INFOS = "CollectionInfos";


    //Flashsale
    public const string FLASHSALESHOWLEVEL = "FlashSaleShowLevel";
    public const string FLASHSALEBUYTIMES = "FlashSaleBuyTimes";
    public const string FLASHSALESHOWBUYDIALOG = "FlashSaleShowBuyDialog";
    /// <summary>
    /// Several task names share the same id, and names absent from the map fall back in GetDefault.
    /// </summary>
    static Dictionary<string, int> defaultVal = new Dictionary<string, int>() {{COINS_PACK_TUTOR_CMPL, 101},
    {COINS_FB_SYNC, 112},{COINS_FB_LIKE, 113},{COINS_PACK_NORMAL_CMPL, 101},{COINS_COME_BACK, 104},{COINS_FIRST_WEEK, 105},
    {COINS_MULTI_STAR, 106},{COINS_SINGLE_STAR, 107},{COINS_SPECIAL_EACH, 108},{COINS_SPECIAL_CMPL, 101},{COINS_LUCKY1, 109},{COINS_LUCKY2, 110},{COINS_EXTRA_WORDS, 111},
    {COINS_FB_SHARE, 114},{REWARD_AD_DOUBLE, 118},
    {COINS_REMOVE_ADS, 120},
    {COINS_FINISH_GAME, 121}
    };



    /// <summary>
    /// Looks the name up with a fallback of 3. For example, COINS_FIRST_WEEK gives 105, while
    /// COINS_ORIG gives 3. A null name throws from Dictionary.ContainsKey.
    /// </summary>
    public static int GetDefault(string name)
    {
        if (defaultVal.ContainsKey(name))
        {
            return defaultVal[name];
        }
        return 3;
    }
}
