/*
 * Declares the logging contract: four severities, each with a params format overload and fixed
 * int, string and DateTime overloads, with Error and Alarm also taking exceptions. Level queries
 * let callers skip building messages that would be dropped. LogWriterLevel orders verbosity from
 * Off up to Info, and LogMessageClass reuses those numbers.
 */
using System;

namespace Solid.Commands.Diagnostics
{
	public interface ILogger
	{
		void Write(LogMessageClass messageClass, string text, params object[] args);

		void Comment(string text, params object[] args);

		void Comment(string text, int arg);

		void Comment(string text, string arg);

		void Comment(string text, DateTime arg);

		void Warn(string text, params object[] args);

		void Warn(string text, int arg);

		void Warn(string text, string arg);

		void Warn(string text, DateTime arg);

		void Error(string text, params object[] args);

		void Error(Exception exception);

		void Error(string text, int arg);

		void Error(string text, string arg);

		void Error(string text, DateTime arg);

		void Alarm(string text, params object[] args);

		void Alarm(Exception exception);

		void Alarm(string text, int arg);

		void Alarm(string text, string arg);

		void Alarm(string text, DateTime arg);

		LogWriterLevel LogLevel { get; }

		bool IsInfoLevel { get; }

		bool IsWarnLevel { get; }

		bool IsErrorLevel { get; }

		bool IsFatalLevel { get; }

		bool IsEnabled { get; }
	}

	public enum LogWriterLevel
	{
		/// <summary>
		/// Turns logging off
		/// </summary>
		Off = 0,

		/// <summary>
		/// Should become part of the application audit trail
		/// </summary>
		Fatal,

		Error,

		Warning,

		Info,
	}

	public enum LogMessageClass
	{
		/// <summary>
		/// Each class shares its number with the writer level of the same name, e.g. Warning is 3
		/// in both, so one can be cast to the other.
		/// </summary>
		Fatal = LogWriterLevel.Fatal,
		Error = LogWriterLevel.Error,
		Warning = LogWriterLevel.Warning,
		Info = LogWriterLevel.Info,
	}
}
