/*
 * Default native info client that returns a scale of 1; Instance is built once and is the Android
 * subclass, which keeps that default.
 */
namespace RalbeVex.Public
{
    internal class AY_NativeInfoClient : IAY_NativeInfoClient
    {
        public static readonly IAY_NativeInfoClient Instance = createInstance();

        private static IAY_NativeInfoClient createInstance()
        {
            return new AY_NativeInfoClientAndroid();
        }

        public virtual float GetScreenScale()
        {
            return 1f;
        }
    }
}
