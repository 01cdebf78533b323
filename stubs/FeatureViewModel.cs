// Stand-in for the host program's view model base: a feature's identity, enabled flag and
// parameters, copying and comparing them, and the change notification.
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.Validator;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// The settings of one feature that a user edits.
    /// </summary>
    public abstract class FeatureViewModel : ICloneable
    {
        protected bool _enabled;

        private bool _eventsSubscribed = true;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        /// <summary>
        /// Raised when the view model changes, unless the events are unsubscribed.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        public string FeatureId { get; private set; }

        public string ReadableName { get; private set; }

        public int FeatureVersion { get; private set; }

        public int? FeatureIdExtension { get; private set; }

        public bool FeatureEnabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool HasEnabled { get; } = true;

        public Dictionary<string, Parameter> Parameters { get; set; }

        public ModelDelegate ValidateModelDelegate { get; set; }

        public ModelDelegate CorrectModelDelegate { get; set; }

        public abstract void InitializeParameterDictionary();

        public abstract object Clone();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        /// <summary>
        /// Takes the enabled flag and a copy of every parameter of the model.
        /// </summary>
        public virtual void Copy(FeatureViewModel model)
        {
            _enabled = model._enabled;
            foreach (KeyValuePair<string, Parameter> parameter in model.Parameters)
                Parameters[parameter.Key] = parameter.Value.Copy();
        }

        /// <summary>
        /// True when both models hold the same parameters with equal values.
        /// </summary>
        protected bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            return Parameters.Count == other.Parameters.Count
                && Parameters.All(parameter => other.Parameters.ContainsKey(parameter.Key) && parameter.Value.ValueEquals(other.Parameters[parameter.Key]));
        }

        protected void InvokeViewModelChanged(bool changeFlag)
        {
            if (_eventsSubscribed && ViewModelChanged != null)
                ViewModelChanged(this, changeFlag);
        }

        public void SubscribeEvents()
        {
            _eventsSubscribed = true;
        }

        public void UnsubscribeEvents()
        {
            _eventsSubscribed = false;
        }
    }
}
