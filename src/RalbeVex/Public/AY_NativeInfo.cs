/*
 * Static entry point that forwards screen-scale queries to the shared native info client.
 */
namespace RalbeVex.Public
{
    public class AY_NativeInfo
    {
        public static float GetScreenScale()
        {
            return AY_NativeInfoClient.Instance.GetScreenScale();
        }
    }
}
