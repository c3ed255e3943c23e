namespace RalbeVex.Public
{
    /// <summary>
    /// Platform-specific device information behind AY_NativeInfo.
    /// </summary>
    public interface IAY_NativeInfoClient
    {
        float GetScreenScale();
    }
}
