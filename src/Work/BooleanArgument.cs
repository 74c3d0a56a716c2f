using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Represents boolean passed argument.
    /// </summary>
    public sealed class BooleanArgument : PassedArgument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanArgument"/> class.
        /// </summary>
        /// <remarks>This constructor is for internal purposes only.</remarks>
        public BooleanArgument()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanArgument"/> class with assigned parameter.
        /// </summary>
        /// <param name="parameter">Related passed parameter.</param>
        /// <param name="value">The argument value.</param>
        /// <param name="isExplanationRequest">if set to <c>true</c> the current instance represents an explanation request.</param>
        public BooleanArgument(BooleanParameter parameter, bool value, bool isExplanationRequest = false)
            : base(parameter, isExplanationRequest)
        {
            // The value lives only in SerializableValue, which is what the XML "value" attribute
            // reads and writes.
            SerializableValue = value;
        }

        /// <summary>
        /// Gets or sets the serializable value of this instance.
        /// </summary>
        [XmlAttribute("value")]
        public bool SerializableValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        [XmlIgnore]
        public override object Value
        {
            // Boxes the bool on every read.
            get => SerializableValue;
            // Throws InvalidCastException when given a non-bool, and NullReferenceException when
            // given null.
            internal set => SerializableValue = (bool)value;
        }

        /// <summary>
        /// Gets the type of this instance.
        /// </summary>
        internal override ParameterType Type => ParameterType.BooleanParameter;
    }
}
