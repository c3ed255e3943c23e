namespace RalbeVex.Public
{
    /// <summary>
    /// Names of the AY_Data categories that hold the game's saved records.
    /// </summary>
    public static class SaveCategory
    {
        public const string taskRecorder = "taskrecorder";
        public const string eventRecorder = "eventrecorder";
    }
}
