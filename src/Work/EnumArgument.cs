using System;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
  /// <summary>
  /// ISubType gives the enumeration type, so an argument is matched to a parameter of the same
  /// enumeration only.
  /// </summary>
  public sealed class EnumArgument<TEnum> : PassedArgument, ISubType where TEnum : struct
  {
    public EnumArgument() { }

    public EnumArgument(EnumParameter<TEnum> parameter, TEnum value, bool isExplanationRequest = false) : base(parameter, isExplanationRequest)
    {
      SerializableValue = value;
    }

    [XmlAttribute("value")]
    public TEnum SerializableValue { get; set; }

    [XmlIgnore]
    public override object Value
    {
      get { return SerializableValue; }
      internal set { SerializableValue = (TEnum)value; }
    }

    internal override ParameterType Type { get { return ParameterType.EnumParameter; } }

    Type ISubType.SubType => typeof(TEnum);
  }
}
