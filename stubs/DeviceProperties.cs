// Stand-in for the host program's device layer: the properties that a driver reports, and a
// settable class of them for the host's part.
namespace DeviceLayerInterface
{
    /// <summary>
    /// The properties that a driver reports.
    /// </summary>
    public interface IDeviceProperties
    {
    }
}

namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// What a driver reports of its multi-channel CLO feature; null where it reports nothing.
    /// </summary>
    public interface IPropertiesCloMultiChannel : IDeviceProperties
    {
        int? BurninHoursClipInterval { get; }

        int? MaxPowerLevel { get; }

        int? MultiChannelMaxNumberOfChannels { get; }
    }

    /// <summary>
    /// The multi-channel CLO properties as the host reads them from a driver.
    /// </summary>
    public class CloMultiChannelProperties : IPropertiesCloMultiChannel
    {
        public int? BurninHoursClipInterval { get; set; }

        public int? MaxPowerLevel { get; set; }

        public int? MultiChannelMaxNumberOfChannels { get; set; }
    }
}
