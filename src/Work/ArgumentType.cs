using System.ComponentModel;

namespace Solid.Commands.Work
{
    /// <summary>Type of the value in the passed argument.</summary>
    public enum ArgumentType
    {
        /// <summary>Logical argument</summary>
        [Description("True or false")] BooleanArgument,

        /// <summary>Date and time argument</summary>
        [Description("Date and time")] DateTimeArgument,

        /// <summary>Decimal number argument</summary>
        [Description("Decimal number")] DecimalArgument,
        /// <summary>Identification argument (GUID)</summary>
        [Description("Universally unique identifier")] UuidArgument,
        /// <summary>Integer argument</summary>
        [Description("Number")] IntegerArgument,
        /// <summary>Long integer argument</summary>
        [Description("Large number")] LongArgument,
        /// <summary>Enumeration argument</summary>
        [Description("Option")] EnumArgument,
        /// <summary>String argument</summary>
        [Description("Text")] StringArgument,
        /// <summary>TimeSpan argument</summary>
        [Description("Duration")] TimeSpanArgument
    }
}
