/*
 * Runs one full round trip of the plug-in against the in-memory driver. A view model is built from
 * reported properties, and channel two gets a schedule whose hours fall back; the schedule is
 * checked, mended, and written through a data handler and the script's queue. A second model built
 * from the same properties is then filled by reading the same driver, and is printed channel by
 * channel. Requests only queue actions, so each ExecuteQueue must run before the next step relies
 * on the driver or the script's tables.
 */
using System;
using System.Linq;
using DeviceLayerInterface.FeatureProperties;
using Driver;
using FeatureCloMultiChannel;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

namespace Example
{
    /// <summary>
    /// The host's part: loads the plug-in, edits, checks and corrects a configuration, writes it
    /// to the driver stand-in and reads it back into a fresh view model.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            IFeaturePlugin plugin = new FeatureCloMultiChannel.FeatureCloMultiChannel();
            var properties = new CloMultiChannelProperties { BurninHoursClipInterval = 10, MaxPowerLevel = 200, MultiChannelMaxNumberOfChannels = 3 };

            var viewModel = (CloMultiChannelViewModel)plugin.GetViewModel(1);
            plugin.InitializeViewModel(properties, viewModel);

            // Channel two dims to 150 from scene 3 on, but scene 5 falls back below scene 4.
            foreach (var scene in viewModel.ChannelTwoSchedule.Parameters.Skip(2))
                scene.DimLevel.Value = 150;
            // Scenes start at index times the step, so with a step of 10 scene 4 sits at 30 h, and
            // 5 h here breaks the rising order.
            viewModel.ChannelTwoSchedule.Parameters[4].WorkingHours.Value = 5;
            viewModel.FeatureEnabled = true;

            viewModel.ValidateModelDelegate(viewModel);
            Console.WriteLine("Channel two valid before correction: " + viewModel.ChannelTwoSchedule.IsValid);
            // The correction runs before the write, so the driver receives the mended schedule
            // rather than the one the check flagged.
            viewModel.CorrectModelDelegate(viewModel);

            var driver = new SimulatedDriver();
            var node = new NetworkNode();
            FeatureScript script = plugin.GetScript(ResourceLookup.bd(31091), driver);

            FeatureDataHandlerBase writeHandler = plugin.GetDataHandler(viewModel);
            writeHandler.RequestWriteData(script, node);
            script.ExecuteQueue();

            var readModel = (CloMultiChannelViewModel)plugin.GetViewModel(1);
            // Same properties as the first model, so NumberOfChannels is 3 and the read covers the
            // three written channels.
            plugin.InitializeViewModel(properties, readModel);
            FeatureDataHandlerBase readHandler = plugin.GetDataHandler(readModel);
            readHandler.RequestReadData(script, node);
            script.ExecuteQueue();
            readHandler.UpdateViewModel(script);

            Console.WriteLine("Read back: enabled " + readModel.FeatureEnabled + ", active channels " + readModel.NumberOfActiveChannels.Value);
            var schedules = new[] { readModel.ChannelOneSchedule, readModel.ChannelTwoSchedule, readModel.ChannelThreeSchedule, readModel.ChannelFourSchedule, readModel.ChannelFiveSchedule, readModel.ChannelSixSchedule };
            for (int channel = 0; channel < readModel.NumberOfChannels; channel++)
            {
                var scenes = schedules[channel].Parameters.Select(scene => scene.WorkingHours.Value + " h: " + scene.DimLevel.Value);
                Console.WriteLine("Channel " + (channel + 1) + ": " + string.Join(", ", scenes));
            }
        }
    }
}
