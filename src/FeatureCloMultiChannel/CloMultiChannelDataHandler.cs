/*
 * Carries one feature's settings between a view model and a CloMultiChannelScript. Writes pack the
 * enabled flag, the active-channel count and each channel's scenes into script requests. Reads
 * queue requests whose results land in the script's FeatureData tables, and UpdateViewModel copies
 * those back into the same view model. Only the first NumberOfChannels channels take part in
 * either direction, and the script's ExecuteQueue must run between the read request and
 * UpdateViewModel.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FeatureClo;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureCloMultiChannel
{
    /// <summary>
    /// Moves the enabled flag, the active-channel count and the channel schedules between the
    /// view model and the script's requests and tables.
    /// </summary>
    public class CloMultiChannelDataHandler : FeatureDataHandlerBase
    {
        /// <summary>
        /// The keys of the six channels, in channel order; each names both the view model's
        /// schedule and the script's table.
        /// </summary>
        private static readonly string[] CHANNEL_SETTINGS =
        {
            FeatureSet.CloMultiChannel.ChannelOneSettings,
            FeatureSet.CloMultiChannel.ChannelTwoSettings,
            FeatureSet.CloMultiChannel.ChannelThreeSettings,
            FeatureSet.CloMultiChannel.ChannelFourSettings,
            FeatureSet.CloMultiChannel.ChannelFiveSettings,
            FeatureSet.CloMultiChannel.ChannelSixSettings
        };

        private readonly CloMultiChannelViewModel _viewModel;

        public CloMultiChannelDataHandler(CloMultiChannelViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public override void RequestReadData(FeatureScript script, NetworkNode node)
        {
            // The cast throws InvalidCastException for a script of any other type.
            CloMultiChannelScript cloScript = (CloMultiChannelScript)script;
            cloScript.RequestReadEnabled(node);
            cloScript.RequestReadValues(node, _viewModel.NumberOfChannels);
        }

        public override void RequestWriteData(FeatureScript script, NetworkNode node)
        {
            CloMultiChannelScript cloScript = (CloMultiChannelScript)script;
            // With NumberOfChannels 3 this yields three lists, for channels one to three, each
            // scene copied as its hours and dim level.
            List<List<CloScene>> channels = CHANNEL_SETTINGS.Take(_viewModel.NumberOfChannels)
                .Select(key => Schedule(key).Parameters.Select(scene => new CloScene(scene.WorkingHours.Value, scene.DimLevel.Value)).ToList())
                .ToList();

            cloScript.RequestWriteEnabled(_viewModel.FeatureEnabled, node);
            cloScript.RequestWriteValues(_viewModel.NumberOfActiveChannels.Value, channels, _viewModel.NumberOfChannels, node);
        }

        public override void UpdateViewModel(FeatureScript script)
        {
            _viewModel.FeatureEnabled = (bool)script.FeatureData[FeatureSet.CloMultiChannel.Enabled].Rows[0][0];
            // The cell is unboxed, so this table must hold a byte and the Enabled table a bool;
            // any other stored type throws InvalidCastException.
            _viewModel.NumberOfActiveChannels.Value = (byte)script.FeatureData[FeatureSet.CloMultiChannel.NumberOfActiveChannels].Rows[0][0];

            foreach (string key in CHANNEL_SETTINGS.Take(_viewModel.NumberOfChannels))
            {
                List<CLOScene> scenes = Schedule(key).Parameters;
                // The list is emptied and refilled in place, so the scene count follows the
                // table's row count and the view model keeps the same container object.
                scenes.Clear();
                foreach (DataRow row in script.FeatureData[key].Rows)
                {
                    CLOScene scene = new CLOScene(_viewModel.StepValue, _viewModel.MaxBurningHours, _viewModel.MaxDimLevel);
                    scene.WorkingHours.Value = (byte)row[CloMultiChannelTimeData.HOURS];
                    scene.DimLevel.Value = (byte)row[CloMultiChannelLevelData.LEVEL];
                    scenes.Add(scene);
                }
            }
        }

        private ContainerParameter<CLOScene> Schedule(string key)
        {
            // Throws KeyNotFoundException if the key is missing and InvalidCastException if its
            // value is not a scene container.
            return (ContainerParameter<CLOScene>)_viewModel.Parameters[key];
        }
    }
}
