using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureClo;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureCloMultiChannel
{
    /// <summary>
    /// Script for writing and reading CloMultiChannel parameter
    /// </summary>
    public abstract class CloMultiChannelScript : FeatureScript
    {
        /// <summary>
        /// The device takes exactly this many scenes per channel; shorter schedules are padded up
        /// to this count by AddScenes.
        /// </summary>
        protected const int NUMBER_OF_SCENES = 8;

        /// <summary>
        /// Initializes a new instance of the <see cref="CloMultiChannelScript"/> class
        /// </summary>
        protected CloMultiChannelScript( ICommunicationManager commManager, CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {
            // Each table is registered under its FeatureSet key so that handlers in derived
            // classes can fill it and callers can read it.
            var enabled = new DataTable(FeatureSet.CloMultiChannel.Enabled);
            enabled.Columns.Add(FeatureSet.CloMultiChannel.Enabled, typeof(bool));
            FeatureData.Add(FeatureSet.CloMultiChannel.Enabled, enabled);

            var numberOfActiveChannels = new DataTable(FeatureSet.CloMultiChannel.NumberOfActiveChannels);
            numberOfActiveChannels.Columns.Add(FeatureSet.CloMultiChannel.NumberOfActiveChannels, typeof(byte));
            FeatureData.Add(FeatureSet.CloMultiChannel.NumberOfActiveChannels, numberOfActiveChannels);

            // The six channel tables share one layout: a byte hours column and a byte level column
            // per scene.
            var channelData = new DataTable();
            channelData.Columns.Add(CloMultiChannelTimeData.HOURS, typeof(byte));
            channelData.Columns.Add(CloMultiChannelLevelData.LEVEL, typeof(byte));
            FeatureData.Add(FeatureSet.CloMultiChannel.ChannelOneSettings, channelData);

            channelData = new DataTable();
            channelData.Columns.Add(CloMultiChannelTimeData.HOURS, typeof(byte));
            channelData.Columns.Add(CloMultiChannelLevelData.LEVEL, typeof(byte));
            FeatureData.Add(FeatureSet.CloMultiChannel.ChannelTwoSettings, channelData);

            channelData = new DataTable();
            channelData.Columns.Add(CloMultiChannelTimeData.HOURS, typeof(byte));
            channelData.Columns.Add(CloMultiChannelLevelData.LEVEL, typeof(byte));
            FeatureData.Add(FeatureSet.CloMultiChannel.ChannelThreeSettings, channelData);

            channelData = new DataTable();
            channelData.Columns.Add(CloMultiChannelTimeData.HOURS, typeof(byte));
            channelData.Columns.Add(CloMultiChannelLevelData.LEVEL, typeof(byte));
            FeatureData.Add(FeatureSet.CloMultiChannel.ChannelFourSettings, channelData);

            channelData = new DataTable();
            channelData.Columns.Add(CloMultiChannelTimeData.HOURS, typeof(byte));
            channelData.Columns.Add(CloMultiChannelLevelData.LEVEL, typeof(byte));
            FeatureData.Add(FeatureSet.CloMultiChannel.ChannelFiveSettings, channelData);

            channelData = new DataTable();
            channelData.Columns.Add(CloMultiChannelTimeData.HOURS, typeof(byte));
            channelData.Columns.Add(CloMultiChannelLevelData.LEVEL, typeof(byte));
            FeatureData.Add(FeatureSet.CloMultiChannel.ChannelSixSettings, channelData);
        }

        /// <summary>
        /// Queue action for reading Enabled parameter
        /// </summary>
        /// <param name="node">The node</param>
        internal void RequestReadEnabled(NetworkNode node)
        {
            // Clearing the table before queuing means no stale value is read if the read fails or
            // is still pending.
            FeatureData[FeatureSet.CloMultiChannel.Enabled].Clear();
            QueueAction(() => ReadEnabledData(node), FeatureSet.Clo.Enabled, ReadWriteStatus.Read, node);
        }

        /// <summary>
        /// Queue action for writing Enabled parameter
        /// </summary>
        /// <param name="enabled">Enable</param>
        /// <param name="node">The node</param>
        internal void RequestWriteEnabled(bool enabled, NetworkNode node)
        {
            QueueAction(() => WriteEnabledData(enabled, node), FeatureSet.Clo.Enabled, ReadWriteStatus.Write, node);
        }

        /// <summary>
        /// Queue action for reading clo multi channel values parameter
        /// </summary>
        /// <param name="node">The node</param>
        /// <param name="numberOfChannels">The number of channels for reading</param>
        internal void RequestReadValues(NetworkNode node, byte numberOfChannels)
        {
            // All channel tables are cleared, not only the first numberOfChannels, so channels
            // that are not read end up empty.
            FeatureData[FeatureSet.CloMultiChannel.NumberOfActiveChannels].Clear();
            FeatureData[FeatureSet.CloMultiChannel.ChannelOneSettings].Clear();
            FeatureData[FeatureSet.CloMultiChannel.ChannelTwoSettings].Clear();
            FeatureData[FeatureSet.CloMultiChannel.ChannelThreeSettings].Clear();
            FeatureData[FeatureSet.CloMultiChannel.ChannelFourSettings].Clear();
            FeatureData[FeatureSet.CloMultiChannel.ChannelFiveSettings].Clear();
            FeatureData[FeatureSet.CloMultiChannel.ChannelSixSettings].Clear();
            QueueAction(() => ReadValuesData(node, numberOfChannels), FeatureSet.CloMultiChannel.Values, ReadWriteStatus.Read, node);
        }

        /// <summary>
        /// Queue action for writing clo multi channel values parameter
        /// </summary>
        /// <param name="numberOfActiveChannels">Number of active channels</param>
        /// <param name="channels">The channel scenes</param>
        /// <param name="numberOfChannels">Number of channels to write</param>
        /// <param name="node">The node to write to</param>
        internal void RequestWriteValues(byte numberOfActiveChannels, List<List<CloScene>> channels, byte numberOfChannels, NetworkNode node)
        {
            // The padded copies are built here, before queuing, so the queued write uses the
            // processed lists rather than the caller's later state.
            var newChannels = new List<List<CloScene>>();

            foreach (var channel in channels)
            {
                // Duplicates are removed before padding; otherwise the padding copies would be
                // removed as duplicates again.
                var scenes = CloUtility.RemoveDuplicateScenes(channel);

                AddScenes(scenes);

                newChannels.Add(scenes);
            }

            QueueAction(() => WriteValuesData(numberOfActiveChannels, newChannels, numberOfChannels, node), FeatureSet.CloMultiChannel.Values, ReadWriteStatus.Write, node);
        }

        /// <summary>
        /// Pads the list to NUMBER_OF_SCENES by repeating the last scene. For example, three scenes
        /// become eight, with scenes 4 through 8 copying scene 3. Lists already at or above the
        /// count are left unchanged.
        /// </summary>
        private void AddScenes(List<CloScene> scenes)
        {
            // Last() throws on an empty list, so every channel must keep at least one scene after
            // duplicate removal.
            var lastScene = scenes.Last();

            while(scenes.Count < NUMBER_OF_SCENES)
            {
                scenes.Add(new CloScene(lastScene.Time, lastScene.DimLevel));
            }
        }

        /// <summary>
        /// Handling Enabled parameter
        /// </summary>
        protected abstract void HandleEnabledData(CommunicationMessage message);
        
        /// <summary>
        /// Handling regular Values parameters
        /// </summary>
        protected abstract void HandleValuesData(CommunicationMessage message);

        /// <summary>
        /// Reads Enabled parameter
        /// </summary>
        protected abstract void ReadEnabledData(NetworkNode node);

        /// <summary>
        /// Writes Enabled parameter
        /// </summary>
        protected abstract void WriteEnabledData(bool enabled, NetworkNode node);

        /// <summary>
        /// Read clo multi channel values parameter
        /// </summary>
        protected abstract void ReadValuesData(NetworkNode node, byte numberOfChannels);

        /// <summary>
        /// Write clo multi channel values parameter
        /// </summary>
        protected abstract void WriteValuesData(byte numberOfActiveChannels, List<List<CloScene>> channels, byte numberOfChannels, NetworkNode node);
    }
}
