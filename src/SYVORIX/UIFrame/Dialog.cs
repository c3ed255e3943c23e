namespace SYVORIX.UIFrame
{
    public static class Dialog
    {
        /// <summary>
        /// The values AY_UIView.onAnimStateChanged reports as a view enters and exits.
        /// </summary>
        public enum AnimState
        {
            Entering,
            Entered,
            Exiting,
            Exited
        }
    }
}
