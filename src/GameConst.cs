/// <summary>
/// Holds shared string keys as constants; the abstract class cannot be instantiated, so members are
/// read through the type name.
/// </summary>
public abstract class GameConst
{
	/// <summary>
	/// Each const value is compiled into the code that uses it, so changing one needs that code
	/// rebuilt.
	/// </summary>
	public const string NormalRecorder = "hintrecorder";
	public const string AppRecorder = "apprecorder";
	public const string EventRecorder = "eventrecorder";
	public const string DailyRecorder = "dailyrecorder";
	public const string SpecialRecorder = "specialrecorder";
	public const string MasterRecorder = "masterrecorder";
	public const string CreatePuzzleRecorder = "create_puzzle_recorder";

	public const string HintItemID = "hint";
	public const string CoinItemID = "coin";

	public const string FreeRewardHint = "freerewardhint";

	public const string TaskRecorder = "taskrecorder";

	public const string CATEG_GAME_PARAMS = "gameparams";

	/// <summary>
	/// These two keys differ only by a suffix and are separate strings.
	/// </summary>
	public const string HIDEWORDS = "hidewords";
	public const string HIDEWORDSCUR = "hidewordscur";
}
