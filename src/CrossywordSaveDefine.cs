/// <summary>
/// eventrecorder keys of the crossword tutorial; the names TutorialManager, CoreController and
/// GameApp read.
/// </summary>
public static class CrossywordSaveDefine
{
    public const string ShowCrossyTutorial = RecordKey.ShowCrossyTutorial;
    public const string FirstHTPEnd = RecordKey.FirstHTPEnd;
}
