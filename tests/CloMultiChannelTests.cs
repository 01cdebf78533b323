/*
 * Checks the plug-in end to end as the host drives it: building and initializing view models, the
 * check and correction delegates, cloning and copying, and reading and writing through a data
 * handler and script against SimulatedDriver. Each test gets its own plug-in, driver and node from
 * the fields, since xUnit builds a new instance per test, so the driver's banks start zeroed and
 * locked. The write and read tests inspect or seed bank FEATURE_MB directly at address 4 to pin
 * the byte layout: enabled, active-channel count, then eight hour and level pairs per channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface.FeatureProperties;
using Driver;
using FeatureClo;
using FeatureCloMultiChannel;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using Xunit;

namespace CloMultiChannelTests
{
    /// <summary>
    /// Runs the plug-in as the host does: through IFeaturePlugin, the view model's delegates, the
    /// data handler and the script's queue on the driver stand-in.
    /// </summary>
    public class CloMultiChannelTests
    {
        private const ushort FEATURE_MB = 49412;

        private readonly IFeaturePlugin _plugin = new FeatureCloMultiChannel.FeatureCloMultiChannel();
        private readonly SimulatedDriver _driver = new SimulatedDriver();
        private readonly NetworkNode _node = new NetworkNode();

        /// <summary>
        /// Nulls stand for a driver that reports nothing; the defaults give a step of 10, a maximum
        /// level of 200 and two channels.
        /// </summary>
        private CloMultiChannelViewModel NewModel(int? step = 10, int? maxPowerLevel = 200, int? channels = 2)
        {
            var model = (CloMultiChannelViewModel)_plugin.GetViewModel(1);
            var properties = new CloMultiChannelProperties { BurninHoursClipInterval = step, MaxPowerLevel = maxPowerLevel, MultiChannelMaxNumberOfChannels = channels };
            _plugin.InitializeViewModel(properties, model);
            return model;
        }

        /// <summary>
        /// Channel one starts at 10 h, channel two falls at scene 4, and channel three's scene 3
        /// shares scene 2's hours with another level.
        /// </summary>
        private CloMultiChannelViewModel ModelWithBrokenSchedules()
        {
            var model = NewModel();
            model.ChannelOneSchedule.Parameters[0].WorkingHours.Value = 10;
            // Scene 4 (index 3) drops to 5 h, below scene 3's 20 h; channel three's scene 3 gets
            // 10 h, equal to scene 2, with level 100 instead of 200.
            model.ChannelTwoSchedule.Parameters[3].WorkingHours.Value = 5;
            model.ChannelThreeSchedule.Parameters[2].WorkingHours.Value = 10;
            model.ChannelThreeSchedule.Parameters[2].DimLevel.Value = 100;
            return model;
        }

        private FeatureScript Script()
        {
            return _plugin.GetScript(ResourceLookup.bd(31091), _driver);
        }

        /// <summary>
        /// Tuples compare by value, so Assert.Equal checks hours and level scene by scene.
        /// </summary>
        private static List<(int, int)> Scenes(ContainerParameter<CLOScene> schedule)
        {
            return schedule.Parameters.Select(scene => (scene.WorkingHours.Value, scene.DimLevel.Value)).ToList();
        }

        [Fact]
        public void GetViewModel_GivesTheDefaultConfiguration()
        {
            // The id and name passed in are expected to be replaced by the feature's own, and
            // before initialization the model holds the defaults checked below.
            var model = (CloMultiChannelViewModel)_plugin.GetViewModel(1, "ignored", "ignored");

            Assert.Equal(FeatureSet.CloMultiChannel.FeatureId, _plugin.FeatureId);
            Assert.Equal(FeatureSet.CloMultiChannel.FeatureId, model.FeatureId);
            Assert.Equal(FeatureSet.CloMultiChannel.ShortName, model.ReadableName);
            Assert.Equal(6, model.NumberOfChannels);
            Assert.Equal(2, model.NumberOfActiveChannels.Value);
            Assert.Equal(15, model.StepValue);
            Assert.Equal(65535, model.MaxBurningHours);
            Assert.Equal(254, model.MaxDimLevel);
            Assert.False(model.FeatureEnabled);
        }

        [Fact]
        public void InitializeViewModel_TakesTheDriversPropertiesAndGivesEightScenesAtItsMaxLevel()
        {
            var model = NewModel();

            Assert.Equal(10, model.StepValue);
            Assert.Equal(200, model.MaxDimLevel);
            Assert.Equal(2, model.NumberOfChannels);
            // Scene i sits at i times the step, at the maximum level: (0, 200), (10, 200) up to
            // (70, 200); channel six is filled too, though only two channels are in use.
            var expected = Enumerable.Range(0, 8).Select(index => (index * 10, 200)).ToList();
            Assert.Equal(expected, Scenes(model.ChannelOneSchedule));
            Assert.Equal(expected, Scenes(model.ChannelSixSchedule));
        }

        [Fact]
        public void InitializeViewModel_GivesEachChannelItsOwnScenes()
        {
            var model = NewModel();

            model.ChannelOneSchedule.Parameters[1].WorkingHours.Value = 5;
            model.ChannelOneSchedule.Parameters[2].Status = ParameterStatus.Incorrect;

            // Channel two still shows the untouched 10 h and a valid scene, so no scene object is
            // shared between channels.
            Assert.Equal(10, model.ChannelTwoSchedule.Parameters[1].WorkingHours.Value);
            Assert.True(model.ChannelTwoSchedule.Parameters[2].IsValid);
        }

        [Fact]
        public void InitializeViewModel_WithoutReportedValues_KeepsTheDefaults()
        {
            var model = NewModel(null, null, null);

            Assert.Equal(15, model.StepValue);
            Assert.Equal(6, model.NumberOfChannels);
            // With the default step of 15 the eighth scene sits at 7 × 15 = 105 h, at the default
            // level 254.
            Assert.Equal((105, 254), Scenes(model.ChannelThreeSchedule)[7]);
        }

        [Fact]
        public void InitializeViewModel_RefusesAZeroStepANullModelAndAnotherModelType()
        {
            // A zero step, a null model and a model of another feature type each raise their own
            // exception type.
            Assert.Throws<InvalidOperationException>(() => NewModel(step: 0));
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(new CloMultiChannelProperties(), null));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(new CloMultiChannelProperties(), new OtherViewModel()));
        }

        [Fact]
        public void ValidateModelDelegate_FlagsEachBrokenRuleWithItsMessage()
        {
            var model = ModelWithBrokenSchedules();

            model.ValidateModelDelegate(model);

            Assert.False(model.ChannelOneSchedule.Parameters[0].WorkingHours.IsValid);
            // Messages number scenes from 1, so index 0 is scene 1; the first-scene rule marks the
            // scene's hours, while the order rules mark the whole channel.
            Assert.Equal(string.Format(Strings.CLOIncorrectWorkingHours0, 1), model.ChannelOneSchedule.Parameters[0].WorkingHours.StatusMessage);
            Assert.False(model.ChannelTwoSchedule.IsValid);
            Assert.Equal(string.Format(Strings.CLOIncorrectWorkingHoursHigher, 4), model.ChannelTwoSchedule.StatusMessage);
            Assert.False(model.ChannelThreeSchedule.IsValid);
            Assert.Equal(string.Format(Strings.CLOIncorrectWorkingHoursSame, 3), model.ChannelThreeSchedule.StatusMessage);
            Assert.True(model.ChannelFourSchedule.IsValid);
            Assert.Throws<ArgumentException>(() => model.ValidateModelDelegate(new OtherViewModel()));
        }

        [Fact]
        public void CorrectModelDelegate_MendsEachBrokenRuleAndFlagsAnEmptyChannel()
        {
            var model = ModelWithBrokenSchedules();
            // An empty channel is expected to be flagged rather than filled.
            model.ChannelFourSchedule.Parameters.Clear();

            model.CorrectModelDelegate(model);

            // Expected mends: channel one's first scene moves to 0 h, channel two's scene 4 rises
            // to scene 3's 20 h, and channel three's scene 3 takes the earlier level 200.
            Assert.Equal((0, 200), Scenes(model.ChannelOneSchedule)[0]);
            Assert.Equal(new[] { 0, 10, 20, 20, 40 }, model.ChannelTwoSchedule.Parameters.Take(5).Select(scene => scene.WorkingHours.Value));
            Assert.Equal((10, 200), Scenes(model.ChannelThreeSchedule)[2]);
            Assert.False(model.ChannelFourSchedule.IsValid);
            Assert.Equal(Strings.CLOIncorrectScene, model.ChannelFourSchedule.StatusMessage);
        }

        [Fact]
        public void CloneCopyAndCompare_ShareNothingAndTellEqualFromChanged()
        {
            var source = NewModel();
            // Clone is expected to give a CloMultiChannelViewModelData, which
            // EqualsViewModelFromDevice must accept against the view model type.
            var clone = (CloMultiChannelViewModelData)source.Clone();

            Assert.True(source.EqualsViewModelFromDevice(clone, true, true));
            // Changing the clone leaves the source at 200, so scenes are copied rather than
            // shared, and the comparison then sees the difference.
            clone.ChannelOneSchedule.Parameters[1].DimLevel.Value = 50;
            Assert.Equal(200, source.ChannelOneSchedule.Parameters[1].DimLevel.Value);
            Assert.False(source.EqualsViewModelFromDevice(clone, true, true));

            var target = (CloMultiChannelViewModel)_plugin.GetViewModel(1);
            int notifications = 0;
            target.ViewModelChanged += (sender, changeFlag) => notifications++;
            // Copy into a fresh model is expected to raise ViewModelChanged once and to bring over
            // the step and maximum level along with the scenes.
            target.Copy(clone);

            Assert.Equal(1, notifications);
            Assert.Equal(10, target.StepValue);
            Assert.Equal(200, target.MaxDimLevel);
            Assert.True(target.EqualsViewModelFromDevice(clone, true, true));
            // Edits to the target after Copy must not reach the clone.
            target.ChannelOneSchedule.Parameters[1].DimLevel.Value = 60;
            Assert.Equal(50, clone.ChannelOneSchedule.Parameters[1].DimLevel.Value);
            Assert.Throws<ArgumentException>(() => target.Copy(new OtherViewModel()));
        }

        [Fact]
        public void WriteData_WritesTheLayoutBetweenAnUnlockAndALock()
        {
            var model = NewModel();
            model.FeatureEnabled = true;
            // After the edits below, channel one holds three scenes: (0, 200), (0, 200) and (20,
            // 100), the second repeating the first.
            model.ChannelOneSchedule.Parameters.RemoveRange(3, 5);
            model.ChannelOneSchedule.Parameters[1].WorkingHours.Value = 0;
            model.ChannelOneSchedule.Parameters[2].DimLevel.Value = 100;
            FeatureScript script = Script();
            FeatureDataHandlerBase handler = _plugin.GetDataHandler(model);

            handler.RequestWriteData(script, _node);
            script.ExecuteQueue();

            // Address 4 of the feature bank holds the enabled byte, the active-channel count, then
            // 16 bytes per channel as eight hours and level pairs; with two channels that is 34
            // bytes.
            byte[] bank = _driver.ReadMemoryBank(_node, FEATURE_MB, 4, 2 + 2 * 16);
            // 1 for enabled, then the default of two active channels.
            Assert.Equal(new byte[] { 1, 2 }, bank.Take(2));
            // The repeated (0, 200) is dropped and the last scene fills the remaining seven slots;
            // hours are written as they stand, not divided by the step.
            var channelOne = new byte[] { 0, 200, 20, 100, 20, 100, 20, 100, 20, 100, 20, 100, 20, 100, 20, 100 };
            Assert.Equal(channelOne, bank.Skip(2).Take(16));
            Assert.Equal(new byte[] { 0, 200, 10, 200, 20, 200 }, bank.Skip(18).Take(6));
            // The bank is locked again after the script's write, so this direct write is ignored
            // and the enabled byte stays 1.
            _driver.WriteMemoryBank(_node, FEATURE_MB, 4, new byte[] { 0 });
            Assert.Equal(1, _driver.ReadMemoryBank(_node, FEATURE_MB, 4, 1)[0]);
        }

        [Fact]
        public void ReadData_SetsTheViewModelFromTheDriver()
        {
            // Enabled 1, one active channel, then channel one at (i × 5, 100) and channel two at
            // (i × 7, i + 1).
            var bytes = new List<byte> { 1, 1 };
            bytes.AddRange(Enumerable.Range(0, 8).SelectMany(index => new[] { (byte)(index * 5), (byte)100 }));
            bytes.AddRange(Enumerable.Range(0, 8).SelectMany(index => new[] { (byte)(index * 7), (byte)(index + 1) }));
            // The bank starts locked, so it is unlocked for seeding and left open for the later
            // overwrite.
            _driver.UnlockMemoryBank(_node, FEATURE_MB);
            _driver.WriteMemoryBank(_node, FEATURE_MB, 4, bytes.ToArray());
            var model = NewModel();
            model.ChannelThreeSchedule.Parameters[0].DimLevel.Value = 9;
            FeatureScript script = Script();
            FeatureDataHandlerBase handler = _plugin.GetDataHandler(model);

            handler.RequestReadData(script, _node);
            script.ExecuteQueue();
            handler.UpdateViewModel(script);

            Assert.True(model.FeatureEnabled);
            Assert.Equal(1, model.NumberOfActiveChannels.Value);
            Assert.Equal(Enumerable.Range(0, 8).Select(index => (index * 5, 100)), Scenes(model.ChannelOneSchedule));
            Assert.Equal(Enumerable.Range(0, 8).Select(index => (index * 7, index + 1)), Scenes(model.ChannelTwoSchedule));
            // Channel three lies beyond the two channels in use, so the read leaves its edited
            // level alone.
            Assert.Equal(9, model.ChannelThreeSchedule.Parameters[0].DimLevel.Value);

            // An enabled byte of 2 is expected to read as disabled.
            _driver.WriteMemoryBank(_node, FEATURE_MB, 4, new byte[] { 2 });
            handler.RequestReadData(script, _node);
            script.ExecuteQueue();
            handler.UpdateViewModel(script);
            Assert.False(model.FeatureEnabled);
        }

        [Fact]
        public void GetScript_ServesOnlyItsOwnId()
        {
            Assert.Equal(new List<ushort> { FEATURE_MB }, Script().UsedMemoryBanks());
            // Another resource id gives no script.
            Assert.Null(_plugin.GetScript(ResourceLookup.bd(31092), _driver));
        }

        /// <summary>
        /// A view model of another feature.
        /// </summary>
        private class OtherViewModel : FeatureViewModel
        {
            public OtherViewModel()
                : base("Other", "Other", 1, null)
            {
                InitializeParameterDictionary();
            }

            public override void InitializeParameterDictionary()
            {
                Parameters = new Dictionary<string, Parameter>();
            }

            public override object Clone()
            {
                return new OtherViewModel();
            }

            public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
            {
                return false;
            }
        }
    }
}
