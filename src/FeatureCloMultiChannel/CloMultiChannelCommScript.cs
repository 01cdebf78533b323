/*
 * Reads and writes a multi-channel light-output schedule kept in one device memory bank. The
 * enabled flag is one byte at address 4. The values block starts at address 5: one byte holding
 * the active-channel count, then eight two-byte scenes (time, then dim level) for each channel.
 * Each write is wrapped in unlock, write, lock on that bank. Read replies arrive through
 * HandleEnabledData and HandleValuesData, which add rows to the FeatureData tables named by
 * FeatureSet keys.
 */
using NetworkLayout;
using System;
using DeviceLayerInterface;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeatureClo;
using Utility;
using DeviceLayerInterface.FeatureProperties;

namespace FeatureCloMultiChannel
{
    internal class CloMultiChannelCommScript : CloMultiChannelScript
    {
        private const ushort FEATURE_MB = 49412;
        
        private const byte FEATURE_ENABLED_ADDR = 4;
        private const byte FEATURE_START_ADDRESS = 5;

        internal const byte SCENES_PER_CHANNEL = 8;
        private const byte SCENE_SIZE = 2;
        
        public CloMultiChannelCommScript(ICommunicationManager commManager)
            : base(commManager, null)
        {

        }

        /// <summary>
        /// Reports only the single bank that this script reads and writes.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>
            {
                FEATURE_MB,
            };
        }

        protected override void ReadEnabledData(NetworkLayout.NetworkNode node)
        {
            // Reads the one enabled byte; the reply goes to HandleEnabledData.
            ReadMemoryBank(FEATURE_MB, FEATURE_ENABLED_ADDR, 1, HandleEnabledData, node); 
        }

        protected override void WriteEnabledData(bool enabled, NetworkLayout.NetworkNode node)
        {
            byte[] writeData = new byte[1];
            writeData[0] = (byte) (enabled ? 1 : 0);

            // The bank is unlocked for just this write and locked again straight after, the same
            // bracket WriteValuesData uses.
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, FEATURE_ENABLED_ADDR, writeData, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        protected override void ReadValuesData(NetworkLayout.NetworkNode node, byte numberOfChannels)
        {
            // One count byte plus 16 bytes per channel, so six channels give 6 * 8 * 2 + 1 = 97
            // bytes.
            byte messageLength = (byte)((numberOfChannels * SCENES_PER_CHANNEL * SCENE_SIZE) + 1);
            ReadMemoryBank(FEATURE_MB, FEATURE_START_ADDRESS, messageLength, HandleValuesData, node);
        }

        protected override void WriteValuesData(byte numberOfActiveChannels, List<List<CloScene>> channels, byte numberOfChannels, NetworkLayout.NetworkNode node)
        {
            // Uses the same size as ReadValuesData, so a written block lines up with what a later
            // read fetches back.
            byte messageLength = (byte)((numberOfChannels * SCENES_PER_CHANNEL * SCENE_SIZE) + 1);
            byte[] writeData = new byte[messageLength];
            writeData[0] = numberOfActiveChannels;

            int offset = 1;
            // Only the first numberOfChannels lists are written, and the buffer has room for
            // exactly eight scenes in each.
            for (int i = 0; i < numberOfChannels; i++)
            {
                foreach (CloScene scene in channels[i])
                {
                    // Each scene takes two bytes, time first and dim level second, matching the
                    // pairs HandleValuesData reads back.
                    writeData[offset] = Convert.ToByte(scene.Time);
                    writeData[offset + 1] = Convert.ToByte(scene.DimLevel);

                    offset += SCENE_SIZE;
                }
            }

            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, FEATURE_START_ADDRESS, writeData, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        protected override void HandleEnabledData(CommunicationMessage message)
        {
            byte data = message.Data[0];
            // Only the byte value 1 counts as enabled; any other value adds a false row.
            FeatureData[FeatureSet.CloMultiChannel.Enabled].Rows.Add(data == 1);
        }

        protected override void HandleValuesData(CommunicationMessage message)
        {
            // Maps the byte offset where each channel's first scene starts to that channel's table
            // name: 1, 17, 33, 49, 65 and 81.
            Dictionary<int, string> channelFieldNames = new Dictionary<int, string>
            {
                {1, FeatureSet.CloMultiChannel.ChannelOneSettings},
                {1 + 1 * SCENES_PER_CHANNEL * SCENE_SIZE, FeatureSet.CloMultiChannel.ChannelTwoSettings},
                {1 + 2 * SCENES_PER_CHANNEL * SCENE_SIZE, FeatureSet.CloMultiChannel.ChannelThreeSettings},
                {1 + 3 * SCENES_PER_CHANNEL * SCENE_SIZE, FeatureSet.CloMultiChannel.ChannelFourSettings},
                {1 + 4 * SCENES_PER_CHANNEL * SCENE_SIZE, FeatureSet.CloMultiChannel.ChannelFiveSettings},
                {1 + 5 * SCENES_PER_CHANNEL * SCENE_SIZE, FeatureSet.CloMultiChannel.ChannelSixSettings}
            };

            FeatureData[FeatureSet.CloMultiChannel.NumberOfActiveChannels].Rows.Add(message.Data[0]);

            string channelName = FeatureSet.CloMultiChannel.ChannelOneSettings;
            // Walks the scenes two bytes at a time. The table name switches when a channel's start
            // offset is reached and otherwise carries over. With 97 bytes, offsets 1..15 go to
            // channel one, 17..31 to channel two, and so on up to 81..95 for channel six.
            for (int offset = 1; offset < message.Data.Length; offset += SCENE_SIZE)
            {
                if (channelFieldNames.ContainsKey(offset))
                    channelName = channelFieldNames[offset];

                FeatureData[channelName].Rows.Add(message.Data[offset], message.Data[offset + 1]);
            }
        }
    }
}
