using RalbeVex.Public;

/// <summary>
/// Named coin sources for GoodsManager.IncreaseCoin; each value is the AY_ItemMgr source code the
/// coins are tracked under.
/// </summary>
public enum TrackEventGoldSrc
{
    Level_up = AY_ItemMgr.GET_ITEM_SOURCE_PASS_LEVEL,
    Dailypick = AY_ItemMgr.GET_ITEM_SOURCE_COINS_FIRST_WEEK
}
