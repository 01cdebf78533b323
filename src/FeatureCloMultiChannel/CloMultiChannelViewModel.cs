/*
 * Holds the multi-channel schedule as a view model. It has a byte parameter for the active-channel
 * count and six container parameters of CLOScene schedules, all stored in the Parameters
 * dictionary under FeatureSet keys. The typed properties are only lookups into that dictionary.
 * The data class also carries three limits (step value, maximum burning hours, maximum dim level),
 * which take part in comparison, copying and cloning. Validation and correction are handed to
 * SceneScheduleChecker through delegates. The derived class adds event handling around Copy.
 */
using System;
using System.Collections.Generic;
using FeatureClo;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;
using Utility;

namespace FeatureCloMultiChannel
{
    /// <summary>
    /// Copy calls UnsubscribeEvents before the base copy and SubscribeEvents after it, then raises
    /// a change notification with false.
    /// </summary>
    public class CloMultiChannelViewModel : CloMultiChannelViewModelData
    {
        public CloMultiChannelViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {

        }


        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();

            InvokeViewModelChanged(false);
        }
    }
    /// <summary>
    /// Carries the parameters and limits shared by the multi-channel view model. The channel count
    /// is stored as the upper bound of the active-channel parameter rather than in its own field.
    /// </summary>
    public class CloMultiChannelViewModelData : FeatureViewModel
    {
        public CloMultiChannelViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            _enabled = false;

            // These defaults match the initializer's step value and default dim level and max time.
            // The initializer overwrites them from device properties when those are present.
            StepValue = 15;
            MaxBurningHours = 65535;
            MaxDimLevel = 254;

            // Schedule checks and corrections are done by SceneScheduleChecker's channel-schedule
            // methods, called through these delegates.
            ValidateModelDelegate = SceneScheduleChecker.ValidateChannelSchedules;
            CorrectModelDelegate = SceneScheduleChecker.ApplyChannelSchedules;

            // Must run before the NumberOfChannels setter below, because that setter reads the
            // NumberOfActiveChannels entry from the dictionary built here.
            InitializeParameterDictionary();

            NumberOfChannels = 6;
        }

        /// <summary>
        /// Backs Clone. It copies the three limits and builds this instance's own parameter
        /// dictionary, then hands the source to base.Copy.
        /// </summary>
        private CloMultiChannelViewModelData(CloMultiChannelViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            this.StepValue = model.StepValue;
            this.MaxBurningHours = model.MaxBurningHours;
            this.MaxDimLevel = model.MaxDimLevel;

            this.ValidateModelDelegate = SceneScheduleChecker.ValidateChannelSchedules;
            this.CorrectModelDelegate = SceneScheduleChecker.ApplyChannelSchedules;

            InitializeParameterDictionary();

            base.Copy(model);
        }

        public int StepValue { get; set; }

        public int MaxBurningHours { get; set; }

        public int MaxDimLevel { get; set; }

        /// <summary>
        /// Reads and writes NumberOfActiveChannels.Max. It starts at 6, and the initializer may
        /// lower it to the device's reported channel maximum.
        /// </summary>
        public byte NumberOfChannels
        {
            get { return NumberOfActiveChannels.Max; }
            set { NumberOfActiveChannels.Max = value; }
        }

        
        public Parameter<byte> NumberOfActiveChannels
        {
            // These properties look up their entry by key on each call, so they always reflect the
            // dictionary InitializeParameterDictionary last built; the as cast yields null if the
            // entry has another type.
            get { return Parameters[FeatureSet.CloMultiChannel.NumberOfActiveChannels] as Parameter<byte>; }
        }

        public ContainerParameter<CLOScene> ChannelOneSchedule
        {
            get { return Parameters[FeatureSet.CloMultiChannel.ChannelOneSettings] as ContainerParameter<CLOScene>; }
        }
        public ContainerParameter<CLOScene> ChannelTwoSchedule
        {
            get { return Parameters[FeatureSet.CloMultiChannel.ChannelTwoSettings] as ContainerParameter<CLOScene>; }
        }
        public ContainerParameter<CLOScene> ChannelThreeSchedule
        {
            get { return Parameters[FeatureSet.CloMultiChannel.ChannelThreeSettings] as ContainerParameter<CLOScene>; }
        }
        public ContainerParameter<CLOScene> ChannelFourSchedule
        {
            get { return Parameters[FeatureSet.CloMultiChannel.ChannelFourSettings] as ContainerParameter<CLOScene>; }
        }
        public ContainerParameter<CLOScene> ChannelFiveSchedule
        {
            get { return Parameters[FeatureSet.CloMultiChannel.ChannelFiveSettings] as ContainerParameter<CLOScene>; }
        }
        public ContainerParameter<CLOScene> ChannelSixSchedule
        {
            get { return Parameters[FeatureSet.CloMultiChannel.ChannelSixSettings] as ContainerParameter<CLOScene>; }
        }

        public override object Clone()
        {
            return new CloMultiChannelViewModelData(this);
        }

        /// <summary>
        /// Returns false for null or for a model of another type. HasEnabled and FeatureVersion are
        /// always compared. The enable flag is compared only when compareEnable is set, and the
        /// three limits only when compareConfiguration is set. Parameters are compared through
        /// base.EqualsWithParams with the same flags.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            CloMultiChannelViewModelData model = other as CloMultiChannelViewModelData;
            if (model == null)
                return false;

            bool retVal = HasEnabled == model.HasEnabled && FeatureVersion == model.FeatureVersion;

            if (compareEnable)
                retVal &= FeatureEnabled == model.FeatureEnabled;
            if (compareConfiguration)
            {
                retVal &= MaxBurningHours == model.MaxBurningHours;
                retVal &= StepValue == model.StepValue;
                retVal &= MaxDimLevel == model.MaxDimLevel;
            }

            retVal &= base.EqualsWithParams(model, compareEnable, compareConfiguration);
           
            return retVal;
        }
        /// <summary>
        /// A null or foreign model is rejected with ArgumentException before anything changes. The
        /// limits are copied ahead of base.Copy, and a change notification is raised at the end.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            CloMultiChannelViewModelData value = model as CloMultiChannelViewModelData;

            if (value == null)
                throw new ArgumentException("Source Model is not of type CloMultiChannelViewModelData!");

            this.StepValue = value.StepValue;
            this.MaxBurningHours = value.MaxBurningHours;
            this.MaxDimLevel = value.MaxDimLevel;

            base.Copy(value);

            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed because both constructors call it, so no subclass override can run on a partly
        /// built object. Each call replaces the whole dictionary with fresh, empty parameters.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { FeatureSet.CloMultiChannel.NumberOfActiveChannels, new Parameter<byte>(FeatureSet.CloMultiChannel.NumberOfActiveChannels, "")},
                { FeatureSet.CloMultiChannel.ChannelOneSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelOneSettings, "")},
                { FeatureSet.CloMultiChannel.ChannelTwoSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelTwoSettings, "")},
                { FeatureSet.CloMultiChannel.ChannelThreeSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelThreeSettings, "")},
                { FeatureSet.CloMultiChannel.ChannelFourSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelFourSettings, "")},
                { FeatureSet.CloMultiChannel.ChannelFiveSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelFiveSettings, "")},
                { FeatureSet.CloMultiChannel.ChannelSixSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelSixSettings, "")}
            };

            // Active channels range from 1 to 6 and default to 2; the Max set here is the value
            // NumberOfChannels reads and writes.
            NumberOfActiveChannels.Min = 1;
            NumberOfActiveChannels.Max = 6;
            NumberOfActiveChannels.Value = 2;
        }
    }
}
