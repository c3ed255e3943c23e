/// <summary>
/// closeDetail values a view reports when it closes, and the matching result codes of callbacks
/// that follow the same scheme (a reward ad that finished normally reports Normal).
/// </summary>
public static class ViewCloseDetailRef
{
    public const int Normal = 0;
}
