/*
 * Acts as the host-facing plugin for the CloMultiChannel feature. It returns a communication
 * script for one script id, builds the feature's view model, fills that model from device
 * properties and wraps it in a data handler. A view model from GetViewModel is meant to be passed
 * to InitializeViewModel and GetDataHandler.
 */
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using Utility.Enums;

namespace FeatureCloMultiChannel
{
	public partial class FeatureCloMultiChannel : IFeaturePlugin
	{
		public string FeatureId
		{
			get
			{
				return FeatureSet.CloMultiChannel.FeatureId;
			}
		}

		public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
		{
			// Only the id resolved by ResourceLookup.bd(31091) yields a script. Any other id,
			// including null, returns null.
			if (scriptId == ResourceLookup.bd(31091))
			{
				return new CloMultiChannelCommScript(commManager);
			}
			return null;
		}

		public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
		{
			// The featureId and readableName arguments are ignored. The id and short name always
			// come from FeatureSet.CloMultiChannel.
			return new CloMultiChannelViewModel(FeatureSet.CloMultiChannel.FeatureId, FeatureSet.CloMultiChannel.ShortName, featureVersion);
		}

		public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
		{
			CloMultiChannelViewModelInitializer.ApplyDeviceProperties(properties, viewModel);
		}

		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
		{
			// The "as" cast passes null to the handler when viewModel is not a
			// CloMultiChannelViewModel.
			return new CloMultiChannelDataHandler(viewModel as CloMultiChannelViewModel);
		}
	}
}
