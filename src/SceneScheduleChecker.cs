/*
 * Checks and repairs the scene schedules of the six channels in a multi-channel view model. Both
 * public methods take a generic FeatureViewModel, cast it, and then run the same per-channel pass.
 * That pass applies one rule set: the first scene starts at working hours 0, hours never decrease
 * from one scene to the next, and two scenes at equal hours must share a dim level. The validator
 * only records messages and statuses. The applier rewrites values to meet the rules and then sorts
 * each list.
 */
using System;
using System.Text;
using FeatureClo;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using CloMultiChannelViewModelData = FeatureCloMultiChannel.CloMultiChannelViewModelData;

internal static class SceneScheduleChecker
{
    internal static void ValidateChannelSchedules(FeatureViewModel viewModel)
    {
        var model = viewModel as CloMultiChannelViewModelData;

        if(model == null)
        {
            // Any model other than the multi-channel type is rejected with an ArgumentException
            // instead of being skipped.
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(CloMultiChannelViewModelData).Name));
        }

        ValidateSchedule(model.ChannelOneSchedule);
        ValidateSchedule(model.ChannelTwoSchedule);
        ValidateSchedule(model.ChannelThreeSchedule);
        ValidateSchedule(model.ChannelFourSchedule);
        ValidateSchedule(model.ChannelFiveSchedule);
        ValidateSchedule(model.ChannelSixSchedule);
    }

    internal static void ApplyChannelSchedules(FeatureViewModel viewModel)
    {
        var model = viewModel as CloMultiChannelViewModelData;

        if(model == null)
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(CloMultiChannelViewModelData).Name));
        }

        ApplySchedule(model.ChannelOneSchedule);
        ApplySchedule(model.ChannelTwoSchedule);
        ApplySchedule(model.ChannelThreeSchedule);
        ApplySchedule(model.ChannelFourSchedule);
        ApplySchedule(model.ChannelFiveSchedule);
        ApplySchedule(model.ChannelSixSchedule);
    }

    private static void ValidateSchedule(ContainerParameter<CLOScene> channel)
    {
        // A channel already marked invalid is returned untouched, so its existing status message
        // is not overwritten.
        if(!channel.IsValid)
        {
            return;
        }

        // The scene at index 0 is handled on its own; each later scene is compared with the values
        // of the scene before it.
        var index = 0;
        var workingHours = 0;
        var dimLevel = 0;
        var messages = new StringBuilder();

        foreach (var scene in channel.Parameters)
        {
            // index + 1 is the 1-based scene number used in messages.
            if(index == 0)
            {
                // A nonzero start is flagged on that scene's own hours field, not in the channel
                // message.
                if(scene.WorkingHours.Value != 0)
                {
                    scene.WorkingHours.StatusMessage = string.Format(Strings.CLOIncorrectWorkingHours0, index + 1);
                    scene.WorkingHours.Status = ParameterStatus.Incorrect;
                }
            }
            else if(scene.WorkingHours.Value < workingHours)
            {
                messages.Append(string.Format(Strings.CLOIncorrectWorkingHoursHigher, index + 1));
            }
            else if(scene.WorkingHours.Value == workingHours && scene.DimLevel.Value != dimLevel) 
            {
                messages.Append(string.Format(Strings.CLOIncorrectWorkingHoursSame, index + 1));
            }

            // The previous values are taken from every scene, flagged or not, so for hours 0, 5,
            // 3, 4 only scene 3 is reported and scene 4 is compared with 3.
            workingHours = scene.WorkingHours.Value;
            dimLevel = scene.DimLevel.Value;
            index = index + 1;
        }

        // Messages from several scenes are joined into a single channel message.
        if(messages.Length > 0)
        {
            channel.StatusMessage = messages.ToString();
            channel.Status = ParameterStatus.Incorrect;
        }
    }

    private static void ApplySchedule(ContainerParameter<CLOScene> channel)
    {
        var index = 0;
        var workingHours = 0;
        var dimLevel = 0;

        foreach (var scene in channel.Parameters)
        {
            if(index == 0)
            {
                if(scene.WorkingHours.Value != 0)
                {
                    channel.Parameters[0].WorkingHours.Value = 0;
                    channel.Parameters[0].WorkingHours.Status = ParameterStatus.Correct;
                }
            }
            else if(scene.WorkingHours.Value < workingHours)
            {
                // A scene earlier than its predecessor is raised to the predecessor's hours, so
                // hours 0, 5, 3 become 0, 5, 5.
                channel.Parameters[index].WorkingHours.Value = workingHours;
                channel.Parameters[index].WorkingHours.Status = ParameterStatus.Correct;
            }
            else if(scene.WorkingHours.Value == workingHours && scene.DimLevel.Value != dimLevel)
            {
                // At equal hours, the later scene takes the earlier scene's dim level.
                channel.Parameters[index].DimLevel.Value = dimLevel;
                channel.Parameters[index].DimLevel.Status = ParameterStatus.Correct;
            }

            workingHours = scene.WorkingHours.Value;
            dimLevel = scene.DimLevel.Value;
            index = index + 1;
        }

        // An empty schedule is only reported here, because the loop does nothing for it.
        if(channel.Parameters.Count == 0)
        {
            channel.Status = ParameterStatus.Incorrect;
            channel.StatusMessage = Strings.CLOIncorrectScene;
        }
        else
        {
            // This reset sits in the non-empty branch because indexing element 0 of an empty list
            // would throw.
            channel.Parameters[0].WorkingHours.Value = 0;
            channel.Parameters[0].WorkingHours.Status = ParameterStatus.Correct;
        }

        // Sort uses the default comparer for CLOScene, so the final order follows that type's
        // comparison.
        channel.Parameters.Sort();
    }
}
