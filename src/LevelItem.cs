/// <summary>
/// Level list item of LevelScreen; only its progress state is used, passed to LevelItemView as an
/// int that indexes the arrow sprites.
/// </summary>
public static class LevelItem
{
    public enum ProgressState
    {
        Done,
        Locked,
        Doing
    }
}
