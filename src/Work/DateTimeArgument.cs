/*
 * Holds a DateTime passed for a DateTimeParameter, stored in a "value" XML attribute and exposed
 * through the untyped Value property.
 */
using System;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
	public sealed class DateTimeArgument : PassedArgument
	{
		/// <summary>
		/// XmlSerializer needs this parameterless constructor to create the object.
		/// </summary>
		public DateTimeArgument()
		{
		}

		public DateTimeArgument(DateTimeParameter parameter, DateTime value, bool isExplanationRequest = false)
			: base(parameter, isExplanationRequest)
		{
			SerializableValue = value;
		}

		[XmlAttribute("value")]
		public DateTime SerializableValue { get; set; }

		[XmlIgnore]
		public override object Value
		{
			get => SerializableValue;
			// The cast unboxes, so setting anything other than a boxed DateTime throws
			// InvalidCastException.
			internal set => SerializableValue = (DateTime)value;
		}

		internal override ParameterType Type => ParameterType.DateTimeParameter;
	}
}
