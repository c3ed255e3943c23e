/*
 * Android client that overrides nothing, so it reports the base scale of 1.
 */
namespace RalbeVex.Public
{
    internal class AY_NativeInfoClientAndroid : AY_NativeInfoClient
    {
    }
}
