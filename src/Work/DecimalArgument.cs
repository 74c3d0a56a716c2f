/*
 * Holds a decimal passed argument whose value is serialized as the XML attribute value, while
 * Value exposes the same number boxed.
 */
using System;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
  public sealed class DecimalArgument : PassedArgument
  {
    /// <summary>
    /// XmlSerializer needs this public parameterless constructor to create the object when reading
    /// it back.
    /// </summary>
    public DecimalArgument() { }

    public DecimalArgument(DecimalParameter parameter, decimal value, bool isExplanationRequest = false) : base(parameter, isExplanationRequest)
    {
      SerializableValue = value;
    }

    [XmlAttribute("value")]
    public decimal SerializableValue { get; set; }

    [XmlIgnore]
    public override object Value
    {
      get { return SerializableValue; }
      // Unboxes directly, so only a boxed decimal works; another boxed number throws InvalidCastException.
      internal set { SerializableValue = (decimal)value; }
    }

    internal override ParameterType Type { get { return ParameterType.DecimalParameter; } }

  }
}
