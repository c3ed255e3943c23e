/// <summary>
/// Holds the string keys used to record one-time player progress and prompt flags. The class is
/// abstract and contains only constants, so it acts as a namespace and is never instantiated.
/// ShareHelper passes FBShareOnce, TwitterShareOnce and ShareStage to GameApp.player under the
/// "apprecorder" section. Only the string values reach the store, so editing a value points
/// existing records at a different key.
/// </summary>
public abstract class RecordKey
{
	public const string Level = "Level";
	public const string SpecialLevel = "Special";
	public const string MasterLevel = "MasterLevel";
	public const string DailyTopReachedLevel = "DailyTopReachedLevel";
	public const string DailyTopFinishedLevel = "DailyTopFinishedLevel";
	public const string GoldLetterReachedLevelInfo = "GoldLetterReachedLevelInfo";

	public const string VersionRun = "VersionRun";
    
	/// <summary>
	/// RateHelper writes and reads "QuCmpl", "HaveClickRate" and "HaveClickEmailWithRate" as
	/// literals, so these values must stay equal to those strings.
	/// </summary>
	public const string QuCmpl = "QuCmpl";
	public const string LevelFinished = "LevelFinished";
	public const string FirstRun = "FirstRun";
	public const string SwipeMention = "SwipeMention";
	/// <summary>
	/// The stored key is "StackMention", not the field name, and changing the value would make the
	/// store look up a different key.
	/// </summary>
	public const string StuckMention = "StackMention";
	public const string FirstHTP = "FirstHTP";
	public const string FirstHTPEnd = "FirstHTPEnd";
	public const string SizeMention = "SizeMention";
	public const string NotificationRequestPop = "NotificationRequestPop";
	public const string HaveClickRate = "HaveClickRate";
	public const string HaveClickEmailWithRate = "HaveClickEmailWithRate";
	public const string HideWordsShow = "HideWordsShow";
	public const string RateBPopTime = "RateBPopTime";
    public const string ShowLimitedSale =  "ShowLimitedSale";
    public const string FirstGetDailyReawrd = "FirstGetDailyReawrd";

    public const string FirstShowConnect = "FirstShowConnect";
    public const string ShowQuDialog = "ShowQuestionareDialog";
    public const string ShowRequestReview = "ShowRequestReview";
    
    public const string ShowHandTutorial = "ShowHandTutorial";
    public const string ShowHintShuffleTutorial = "ShowHintShuffleTutorial";
    
    #region ==========教程
    public const string ShowLevelSceneTutorial = "ShowLevelSceneTutorial";
    public const string ShowStarTutorial = "ShowStarTutorial";
    public const string ShowSpecialLevelTutorial = "ShowSpecialLevelTutorial";
    public const string ShowGoldenLetterTutorial = "ShowGoldenLetterTutorial";
    public const string ShowGoldenLetterHandTutorial = "ShowGoldenLetterHandTutorial";
    public const string ShowGoldLetterHandTutorialEnd = "ShowGoldLetterHandTutorialEnd";
    public const string ShowCrossyTutorial = "ShowCrossyTutorial";
    #endregion ==========教程

    public const string NoRemoveAdsPoped = "NoRemoveAdsPoped";

    public const string FirstShowRateA = "FirstShowRateA";
    
    public const string FirstShowLucky = "FirstShowLucky";

    public const string HideTripleRewardDialog = "HideTripleRewardDialog";

    public const string FBShareOnce = "FBShare";

    public const string TwitterShareOnce = "TwitterShare";

    /// <summary>
    /// This is used as a prefix with the stage number appended: stage 3 is recorded under
    /// "ShareIndex3".
    /// </summary>
    public const string ShareStage = "ShareIndex";

}
