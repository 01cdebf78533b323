namespace FeatureCloMultiChannel
{
    /// <summary>
    /// The column of a channel table that holds a scene's burning hours.
    /// </summary>
    public static class CloMultiChannelTimeData
    {
        public const string HOURS = "Hours";
    }
}
