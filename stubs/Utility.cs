// Stand-in for the host program's Utility library: the feature keys, the hidden string table,
// the cancellation token and the privileges type, with only the members that the plug-in calls.
namespace Utility
{
    /// <summary>
    /// The keys of the features and of their parameters; each is its own plain name.
    /// </summary>
    public static class FeatureSet
    {
        public static class CloMultiChannel
        {
            public const string FeatureId = "CloMultiChannel";
            public const string ShortName = "CloMultiChannel.ShortName";
            public const string Enabled = "CloMultiChannel.Enabled";
            public const string NumberOfActiveChannels = "CloMultiChannel.NumberOfActiveChannels";
            public const string Values = "CloMultiChannel.Values";
            public const string ChannelOneSettings = "CloMultiChannel.ChannelOneSettings";
            public const string ChannelTwoSettings = "CloMultiChannel.ChannelTwoSettings";
            public const string ChannelThreeSettings = "CloMultiChannel.ChannelThreeSettings";
            public const string ChannelFourSettings = "CloMultiChannel.ChannelFourSettings";
            public const string ChannelFiveSettings = "CloMultiChannel.ChannelFiveSettings";
            public const string ChannelSixSettings = "CloMultiChannel.ChannelSixSettings";
        }

        public static class Clo
        {
            public const string Enabled = "Clo.Enabled";
        }
    }

    /// <summary>
    /// The host's hidden string table. The stand-in holds no text: it hands back an opaque key
    /// made from the id alone, so the same id always gives the same key.
    /// </summary>
    public static class ResourceLookup
    {
        public static string bd(int id)
        {
            return "resource:" + id;
        }
    }
}

namespace Utility.Types
{
    /// <summary>
    /// The host's token for cancelling a script; the plug-in only hands it on.
    /// </summary>
    public class CancellationToken
    {
    }
}

namespace Utility.Enums
{
    /// <summary>
    /// The host's privileges of the signed-in user; the plug-in only takes it.
    /// </summary>
    public class PrivilegesData
    {
    }
}
