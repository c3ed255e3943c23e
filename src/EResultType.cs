/// <summary>
/// Results a dialog hands back through closeDetail. Quit is 1 because 0 is the plain close.
/// </summary>
public enum EResultType
{
    Quit = 1
}
