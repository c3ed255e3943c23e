/// <summary>
/// ゲーム選択時の各種決定項目
/// </summary>
public enum GameMode : int
{
    /// <summary>
    /// Values run 0 to 5 in this order; reordering changes each member's number.
    /// </summary>
    Normal = 0,
    Daily,
    Fetched,
    Crossy,
    Master,
    DailyLevel
}
