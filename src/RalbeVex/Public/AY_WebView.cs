namespace RalbeVex.Public
{
    /// <summary>
    /// The in-app web view. No web view is shown on this platform: support goes by mail.
    /// </summary>
    public static class AY_WebView
    {
        /// <summary>
        /// Opens the support contact: a mail to support with the app and device details.
        /// </summary>
        public static void ShowSupport()
        {
            AY_RalbeVex.SendSupportMail();
        }

        public static bool IsWebViewShown()
        {
            return false;
        }
    }
}
