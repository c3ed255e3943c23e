/// <summary>
/// The feedback GoodsManager.onBuyResult reports, as an int: 0 success, 1 failure (the shop offers
/// a retry), 2 cancelled.
/// </summary>
public enum BuyCoinResult
{
    Success = 0,
    Fail = 1,
    Cancel = 2
}
