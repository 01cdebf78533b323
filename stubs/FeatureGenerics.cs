// Stand-in for the host program's FeatureGenerics library: its strings, the check and correct
// delegate, the data handler base and the plug-in interfaces, with only the members that the
// plug-in calls.
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility.Enums;

namespace FeatureGenerics
{
    /// <summary>
    /// The messages of the host's checks; a {0} takes a type name or a feature id.
    /// </summary>
    public static class FeatureGenericStrings
    {
        public const string Validator_IncorrectModelProvided = "The model provided is not of type {0}.";
        public const string Validator_ViewModelIsNull = "The view model is null.";
        public const string Validator_ViewModelTypeIncorrect = "The view model of feature {0} is of an incorrect type.";
    }
}

namespace FeatureGenerics.Validator
{
    /// <summary>
    /// Checks or corrects a view model in place.
    /// </summary>
    public delegate void ModelDelegate(FeatureViewModel viewModel);
}

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// What the host calls on a data handler: it requests the reads or the writes on a script,
    /// runs the script's queue, and after a read lets the handler set the view model.
    /// </summary>
    public abstract class FeatureDataHandlerBase
    {
        public abstract void RequestReadData(FeatureScript script, NetworkNode node);

        public abstract void RequestWriteData(FeatureScript script, NetworkNode node);

        public abstract void UpdateViewModel(FeatureScript script);
    }
}

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// The set of features that the host hands to a plug-in.
    /// </summary>
    public interface IFeatures
    {
    }

    /// <summary>
    /// What the host loads a feature plug-in through.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }
}
