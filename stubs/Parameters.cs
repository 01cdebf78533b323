// Stand-in for the host program's view model parameters: a value with its limits, a container
// of parameters, and the status a check gives them.
using System.Collections.Generic;
using System.Linq;

namespace FeatureGenerics.ViewModel
{
    public enum ParameterStatus
    {
        Correct,
        Incorrect
    }

    /// <summary>
    /// A value of a view model with the status that a check gave it.
    /// </summary>
    public abstract class Parameter
    {
        public ParameterStatus Status { get; set; }

        public string StatusMessage { get; set; }

        public bool IsValid
        {
            get { return Status != ParameterStatus.Incorrect; }
        }

        /// <summary>
        /// A copy that shares nothing with this parameter.
        /// </summary>
        public virtual Parameter Copy()
        {
            return (Parameter)MemberwiseClone();
        }

        public abstract bool ValueEquals(Parameter other);
    }

    public class Parameter<T> : Parameter
    {
        public Parameter(string name, string description)
        {
        }

        public T Value { get; set; }

        public T Min { get; set; }

        public T Max { get; set; }

        public override bool ValueEquals(Parameter other)
        {
            Parameter<T> parameter = other as Parameter<T>;
            return parameter != null && EqualityComparer<T>.Default.Equals(Value, parameter.Value);
        }
    }

    public class ContainerParameter<T> : Parameter where T : Parameter
    {
        public ContainerParameter(string name, string description)
        {
        }

        public List<T> Parameters { get; private set; } = new List<T>();

        public override Parameter Copy()
        {
            ContainerParameter<T> copy = (ContainerParameter<T>)base.Copy();
            copy.Parameters = Parameters.Select(parameter => (T)parameter.Copy()).ToList();
            return copy;
        }

        public override bool ValueEquals(Parameter other)
        {
            ContainerParameter<T> container = other as ContainerParameter<T>;
            return container != null && Parameters.Count == container.Parameters.Count
                && Parameters.Zip(container.Parameters, (mine, theirs) => mine.ValueEquals(theirs)).All(equal => equal);
        }
    }
}
