// Stand-in for the host program's single-channel CLO feature: its scene types, the removal of
// duplicate scenes and its check messages, with only the members that the plug-in calls.
using System.Collections.Generic;
using FeatureGenerics.ViewModel;

namespace FeatureClo
{
    /// <summary>
    /// A scene as it is written to a driver: burning hours and dim level.
    /// </summary>
    public class CloScene
    {
        public CloScene(int time, int dimLevel)
        {
            Time = time;
            DimLevel = dimLevel;
        }

        public int Time { get; private set; }

        public int DimLevel { get; private set; }
    }

    /// <summary>
    /// A scene as a user edits it, ordered by its working hours.
    /// </summary>
    public class CLOScene : Parameter, System.IComparable<CLOScene>
    {
        public CLOScene(int stepValue, int maxTime, int maxOutputLevel)
        {
            WorkingHours = new Parameter<int>(nameof(WorkingHours), "") { Max = maxTime };
            DimLevel = new Parameter<int>(nameof(DimLevel), "") { Max = maxOutputLevel };
        }

        public Parameter<int> WorkingHours { get; private set; }

        public Parameter<int> DimLevel { get; private set; }

        public int CompareTo(CLOScene other)
        {
            return WorkingHours.Value.CompareTo(other.WorkingHours.Value);
        }

        public override Parameter Copy()
        {
            CLOScene copy = (CLOScene)base.Copy();
            copy.WorkingHours = (Parameter<int>)WorkingHours.Copy();
            copy.DimLevel = (Parameter<int>)DimLevel.Copy();
            return copy;
        }

        public override bool ValueEquals(Parameter other)
        {
            CLOScene scene = other as CLOScene;
            return scene != null && WorkingHours.ValueEquals(scene.WorkingHours) && DimLevel.ValueEquals(scene.DimLevel);
        }
    }

    public static class CloUtility
    {
        /// <summary>
        /// A new list without the scenes equal in time and level to an earlier one, order kept.
        /// </summary>
        public static List<CloScene> RemoveDuplicateScenes(List<CloScene> scenes)
        {
            var kept = new List<CloScene>();
            foreach (CloScene scene in scenes)
            {
                if (!kept.Exists(earlier => earlier.Time == scene.Time && earlier.DimLevel == scene.DimLevel))
                    kept.Add(scene);
            }
            return kept;
        }
    }

    /// <summary>
    /// The messages of the scene checks; a {0} takes the scene number.
    /// </summary>
    public static class Strings
    {
        public const string CLOIncorrectWorkingHours0 = "Scene {0}: the first scene must start at 0 hours.";
        public const string CLOIncorrectWorkingHoursHigher = "Scene {0}: the hours must not be lower than those of the scene before. ";
        public const string CLOIncorrectWorkingHoursSame = "Scene {0}: a scene at the same hours as the one before must have its dim level. ";
        public const string CLOIncorrectScene = "The channel holds no scene.";
    }
}
