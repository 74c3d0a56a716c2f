using System.ComponentModel;

namespace Solid.Commands.Interactive
{
	/// <summary>
	/// interactive session user interface for one command that provides input and verification services.
	/// </summary>
	public interface IUserInterfaceContext
	{
		CommandLineStyle CommandLineStyle { get; }

		CommandFormat Format { get; }

		System.IFormatProvider FormatProvider { get; }

		bool IsCaseSensitive { get; }

		IUserInputProvider InputProvider { get; }
	}

	/// <summary>
	/// The order gives Dos=0, Portable=1 and Posix=2; the Description texts are display names, so
	/// reordering changes stored numeric values.
	/// </summary>
	public enum CommandLineStyle
	{
		/// <summary>
		/// i.e. -NAME or /NAME option and --name=value
		/// </summary>
		[Description("DOS compatible")]
		Dos,

		/// <summary>
		/// i.e. -n or -NAME option and --name=value
		/// </summary>
		[Description("Portable")]
		Portable,

		/// <summary>
		/// i.e. -n or --name value
		/// </summary>
		[Description("POSIX compliant")]
		Posix
	}

	/// <summary>
	/// SingleCommandOnly is 0 and therefore the default value of this enum.
	/// </summary>
	public enum CommandFormat
	{
		/// <summary>
		/// i.e. command without command name or subject name
		/// </summary>
		SingleCommandOnly,

		/// <summary>
		/// i.e. Verb Subject where command name is COMMAND_NAME-SUBJECT_NAME.exe i.e. new-user.exe where new is the verb and user the subject
		/// </summary>
		VerbAndSubject,

		/// <summary>
		/// i.e. Subject Verb where command name is COMMAND_NAME-SUBJECT_NAME.exe i.e. new-user.exe where user is the subject and new the verb
		/// </summary>
		SubjectAndVerb,
	}
}
