using System.ComponentModel;

namespace Solid.Commands
{
    /// <summary>Style of a commandline provided by end-user.</summary>
    public enum CommandLineStyle
    {
        /// <summary>Arguments must be followed by the equal sign (=) or a delimiter for: *, [ or ]. Any blank before and behind the three last characters is maintained!</summary>
        [Description("DOS compatible")] Dos,

        /// <summary>Name/value pair composed of argument-name, evaluating-delimiter and argument-value must be quoted.</summary>
        [Description("Portable")] Portable,

        /// <summary>Argument-names are case-sensitive. Arguments with long name start with -- (e.g. --Directory).</summary>
        [Description("POSIX compliant")] Posix
    }  
}
