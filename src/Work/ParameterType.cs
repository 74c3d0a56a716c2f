/*
 * Names the kinds of value a parameter can take, each with a Description attribute giving a
 * readable label for it.
 */
using System.ComponentModel;

namespace Solid.Commands.Work
{
	public enum ParameterType
	{
		[Description("True or false")]
		BooleanParameter,

		[Description("Date and time")]
		DateTimeParameter,

		[Description("Decimal number")]
		DecimalParameter,

		[Description("Universally unique identifier")]
		UuidParameter,

		[Description("Number")]
		IntegerParameter,

		[Description("Large number")]
		LongParameter,

		[Description("Option")]
		EnumParameter,

		[Description("Text")]
		StringParameter,

		[Description("Duration")]
		TimeSpanParamater,
	}
}
