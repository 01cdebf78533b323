/*
 * Fills a multi-channel view model from device properties. Properties that are present overwrite
 * the step value, maximum dim level and channel count. Eight default scenes are then appended to
 * each of the six channel schedules. The internal overload checks and casts the model, and the
 * private overload does the work. A property object that is not IPropertiesCloMultiChannel is
 * treated like null, which leaves the model's own defaults in place.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureClo;
using FeatureGenerics.ViewModel;
using System;

namespace FeatureCloMultiChannel
{
    public static class CloMultiChannelViewModelInitializer
    {
        /// <summary>
        /// The maximum, and so the default scene's, dim level when the device reports no maximum
        /// power level.
        /// </summary>
        private const int DefaultDimLevel = 254;
        /// <summary>
        /// Passed to every default scene as its maximum time.
        /// </summary>
        private const int DefaultMaxTime = 65535;
        /// <summary>
        /// Used only when properties are present but report no interval; with no properties, the
        /// model keeps the step value it already holds.
        /// </summary>
        private const int DefaultStepValue = 15;

        /// <summary>
        /// Throws ArgumentException for a null model and InvalidCastException for a model of
        /// another type.
        /// </summary>
        internal static void ApplyDeviceProperties(IDeviceProperties properties, FeatureViewModel model)
        {
            if (model == null)
                throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);

            CloMultiChannelViewModelData castedModel = model as CloMultiChannelViewModelData;

            if (castedModel == null)
                throw new InvalidCastException(String.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));

            ApplyDeviceProperties(properties as IPropertiesCloMultiChannel, castedModel);
        }

        private static void ApplyDeviceProperties(IPropertiesCloMultiChannel properties, CloMultiChannelViewModelData model)
        {
            int maxOutputLevel = DefaultDimLevel;

            if (properties != null)
            {
                // A reported interval of 0 throws, but only after it has been stored, so the model
                // is left holding 0.
                if (properties.BurninHoursClipInterval.HasValue)
                {
                    model.StepValue = properties.BurninHoursClipInterval.Value;
                    if (model.StepValue == 0)
                        throw new InvalidOperationException("BurninHoursClipInterval value is not allowed to be null");
                }
                else
                    model.StepValue = DefaultStepValue;

                // When no maximum is reported, MaxDimLevel keeps its current value and the scenes
                // below use 254.
                if (properties.MaxPowerLevel.HasValue)
                    model.MaxDimLevel = properties.MaxPowerLevel.Value;

                if (properties.MultiChannelMaxNumberOfChannels.HasValue)
                    model.NumberOfChannels = (byte)properties.MultiChannelMaxNumberOfChannels.Value;

                maxOutputLevel = properties.MaxPowerLevel.HasValue ? model.MaxDimLevel : DefaultDimLevel;
            }
             
            // Scenes are appended rather than replaced, so each call adds eight more to every
            // channel, whatever NumberOfChannels is.
            for (int sceneIndex = 0; sceneIndex < CloMultiChannelCommScript.SCENES_PER_CHANNEL; sceneIndex++)
            {
                CLOScene scene = new CLOScene(model.StepValue, DefaultMaxTime, maxOutputLevel);
                // Scenes are spaced one step apart in working hours. With a step of 15 they start
                // at 0, 15, 30 and so on up to 105, all at the maximum output level.
                scene.WorkingHours.Value = model.StepValue * sceneIndex;
                scene.DimLevel.Value = maxOutputLevel;

                // Each channel gets its own copy of the scene, so a change to one channel's scene
                // stays in that channel.
                model.ChannelOneSchedule.Parameters.Add(scene);
                model.ChannelTwoSchedule.Parameters.Add((CLOScene)scene.Copy());
                model.ChannelThreeSchedule.Parameters.Add((CLOScene)scene.Copy());
                model.ChannelFourSchedule.Parameters.Add((CLOScene)scene.Copy());
                model.ChannelFiveSchedule.Parameters.Add((CLOScene)scene.Copy());
                model.ChannelSixSchedule.Parameters.Add((CLOScene)scene.Copy());
            }
        }
    }
}
