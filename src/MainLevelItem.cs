/// <summary>
/// Pack list item of MainLevelScreen; only its progress state is used, passed to PackItemView as
/// an int that indexes the arrow sprites.
/// </summary>
public static class MainLevelItem
{
    public enum ProgressState
    {
        Done,
        Locked,
        Doing
    }
}
