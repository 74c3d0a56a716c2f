/*
 * Carries a long argument that XML serialization writes as the value attribute, while the
 * object-typed Value reads and writes the same SerializableValue.
 */
using Solid.Commands.Validation;

using System;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
  public sealed class LongArgument : PassedArgument
  {
    public LongArgument() { }

    public LongArgument(LongParameter parameter, long value, bool isExplanationRequest = false) : base(parameter, isExplanationRequest)
    {
      SerializableValue = value;
    }

    [XmlAttribute("value")]
    public long SerializableValue { get; set; }

    [XmlIgnore]
    public override object Value
    {
      get { return SerializableValue; }
      // The cast unboxes, so anything but a boxed long, even a boxed int, throws
      // InvalidCastException.
      internal set { SerializableValue = (long)value; }
    }

    internal override ParameterType Type { get { return ParameterType.LongParameter; } }

  }
}
