/*
 * Holds an integer passed for an IntegerParameter. XML serialization writes and reads it as the
 * value attribute through SerializableValue, and Value exposes the same number boxed.
 */
using System;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
  public sealed class IntegerArgument : PassedArgument
  {
    public IntegerArgument() { }

    public IntegerArgument(IntegerParameter parameter, int value, bool isExplanationRequest = false) : base(parameter, isExplanationRequest)
    {
      SerializableValue = value;
    }

    [XmlAttribute("value")]
    public int SerializableValue { get; set; }

    [XmlIgnore]
    public override object Value
    {
      get { return SerializableValue; }
      // Unboxes directly, so only a boxed int works; another boxed number throws InvalidCastException.
      internal set { SerializableValue = (int)value; }
    }

    /// <summary>
    /// A parameter's Type is compared against this value, as JobExecutionTask does when choosing
    /// which arguments to copy.
    /// </summary>
    internal override ParameterType Type { get { return ParameterType.IntegerParameter; } }

  }
}
