namespace RalbeVex.Public
{
    /// <summary>
    /// The SDK's update prompt.
    /// </summary>
    public static class AY_UpdateApp
    {
        private static bool updateShowing = false;

        /// <summary>
        /// True while the update prompt is on screen; ads and the back key hold off meanwhile.
        /// </summary>
        public static bool IsUpdateShowing()
        {
            return updateShowing;
        }
    }
}
