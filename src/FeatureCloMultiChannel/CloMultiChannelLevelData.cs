namespace FeatureCloMultiChannel
{
    /// <summary>
    /// The column of a channel table that holds a scene's dim level.
    /// </summary>
    public static class CloMultiChannelLevelData
    {
        public const string LEVEL = "Level";
    }
}
