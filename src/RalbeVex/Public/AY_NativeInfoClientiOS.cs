/*
 * iOS client that reads the screen scale from a native function.
 */
namespace RalbeVex.Public
{
    using System.Runtime.InteropServices;

    internal class AY_NativeInfoClientiOS : AY_NativeInfoClient
    {
        /// <summary>
        /// __Internal binds to a function linked statically into the iOS app binary.
        /// </summary>
        [DllImport("__Internal")]
        private static extern float _GetScreenScale();
        public override float GetScreenScale()
        {
            return _GetScreenScale();
        }
    }
}
