/*
 * Holds the fixed settings for one command's user interface: command-line style, command format,
 * case sensitivity, format provider and an optional input provider. The constructors chain towards
 * the five-argument one, which replaces a null format provider with the current culture. When no
 * style is given it comes from the platform (Dos on Windows, Posix elsewhere), and case
 * sensitivity is then on only for Posix. The CreateConsoleContext factories build the same object
 * with a console input provider bound to the given yes, no and cancel keys.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Solid.Commands.Interactive
{
	[DebuggerDisplay("Style = {CommandLineStyle}, Format = {Format} Case Sensitive = {IsCaseSensitive}, FormatProvider = {FormatProvider.DisplayName}")]
	public class UserInterfaceContext : IUserInterfaceContext
	{
		#region constructors

		/// <summary>
		/// Unlike the chained constructors, this one leaves IsCaseSensitive false even on Posix and
		/// leaves InputProvider null.
		/// </summary>
		public UserInterfaceContext()
		{
			CommandLineStyle = OSCommandLineStyle;
			Format = CommandFormat.SingleCommandOnly;
			FormatProvider = System.Globalization.CultureInfo.CurrentCulture;
		}

		public UserInterfaceContext(IFormatProvider formatProvider, IUserInputProvider inputProvider = null) : this(OSCommandLineStyle, CommandFormat.SingleCommandOnly, formatProvider, inputProvider) { }

		public UserInterfaceContext(CommandLineStyle commandLineStyle, CommandFormat format, IFormatProvider formatProvider, IUserInputProvider inputProvider = null) : this(commandLineStyle, format, commandLineStyle == CommandLineStyle.Posix, formatProvider, inputProvider) { }

		public UserInterfaceContext(CommandLineStyle commandLineStyle, CommandFormat commandFormat, bool isCaseSensitive, IFormatProvider formatProvider, IUserInputProvider inputProvider = null)
		{
			CommandLineStyle = commandLineStyle;
			Format = commandFormat;
			IsCaseSensitive = isCaseSensitive;
			FormatProvider = formatProvider ?? System.Globalization.CultureInfo.CurrentCulture;
			InputProvider = inputProvider;
		}

		#endregion constructors

		#region properties

		public CommandLineStyle CommandLineStyle { get; }

		public CommandFormat Format { get; }

		public IFormatProvider FormatProvider { get; }

		public bool IsCaseSensitive { get; }

		public IUserInputProvider InputProvider { get; }

		/// <summary>
		/// Evaluated on each access. On Linux, for example, it returns Posix, which the chained
		/// constructors and the shorter factory turn into case-sensitive matching.
		/// </summary>
		public static CommandLineStyle OSCommandLineStyle => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? CommandLineStyle.Dos : CommandLineStyle.Posix;

		#endregion properties

		#region methods

		public static IUserInterfaceContext CreateConsoleContext(CommandLineStyle commandLineStyle, CommandFormat format, bool isCaseSensitive, IFormatProvider formatProvider, ConsoleKey yesKey, ConsoleKey noKey, ConsoleKey cancelKey)
		{
			return new UserInterfaceContext(commandLineStyle, format, isCaseSensitive, formatProvider, new ConsoleInputProvider(formatProvider, yesKey, noKey, cancelKey, '*'));
		}

		public static IUserInterfaceContext CreateConsoleContext(IFormatProvider formatProvider, ConsoleKey yesKey, ConsoleKey noKey, ConsoleKey cancelKey)
		{
			var commandLineStyle = OSCommandLineStyle;
			return CreateConsoleContext(commandLineStyle, CommandFormat.SingleCommandOnly, commandLineStyle == CommandLineStyle.Posix, formatProvider, yesKey, noKey, cancelKey);
		}

		#endregion methods
	}
}
