/// <summary>
/// Adds an extension so any string, even null, can call IsNullOrEmpty.
/// </summary>
public static class StringExt
{
    public static bool IsNullOrEmpty(this string s)
    {
        // Works on a null receiver, returning true for null or "".
        return string.IsNullOrEmpty(s);
    }
}
