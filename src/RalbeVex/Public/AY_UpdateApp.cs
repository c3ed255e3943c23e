namespace RalbeVex.Public
{
    /// <summary>
    /// The SDK's update prompt. No update source is wired in, so the prompt never shows.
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
