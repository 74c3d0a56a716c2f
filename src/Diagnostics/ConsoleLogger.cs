/*
 * Writes log messages to the console in one colour per severity, filtered by the level fixed when
 * the logger is built. Each Alarm, Error, Warn and Comment overload checks its level property
 * first. Text overloads then hand off to the private Write helper, while the exception overloads
 * print the type name, message and stack trace themselves. Every path sets
 * Console.ForegroundColor, prints, and then restores the colour captured at construction, so the
 * console colour is process-wide state shared with other writers.
 */
using System;
using System.Globalization;

namespace Solid.Commands.Diagnostics
{
	public class ConsoleLogger : ILogger
	{
		#region constructors

		public ConsoleLogger()
		{
			// Info is the highest LogWriterLevel value, so with this default every message class
			// passes its check.
			LogLevel = LogWriterLevel.Info;
		}

		public ConsoleLogger(LogWriterLevel level)
		{
			LogLevel = level;
		}

		public ConsoleLogger(IFormatProvider culture, LogWriterLevel level = LogWriterLevel.Info)
		{
			this.culture = culture;
			LogLevel = level;
		}

		#endregion constructors

		#region fields

		private readonly System.ConsoleColor commentColor = ConsoleColor.Gray;
		private readonly System.ConsoleColor warnColor = ConsoleColor.Cyan;
		private readonly System.ConsoleColor errorColor = ConsoleColor.Yellow;
		private readonly System.ConsoleColor alarmColor = ConsoleColor.Red;
		/// <summary>
		/// Captured once when the instance is created, so each write restores this colour rather
		/// than whatever colour was current at the time of the call.
		/// </summary>
		private readonly System.ConsoleColor currentColor = System.Console.ForegroundColor;

		private readonly IFormatProvider culture = System.Globalization.CultureInfo.CurrentCulture;

		#endregion fields

		#region properties

		public LogWriterLevel LogLevel { get; }

		/// <summary>
		/// Equality is enough because Info is the last LogWriterLevel value, so comments print only
		/// when the level is exactly Info.
		/// </summary>
		public bool IsInfoLevel => LogLevel == LogWriterLevel.Info;

		/// <summary>
		/// Levels run Off 0, Fatal 1, Error 2, Warning 3, Info 4. For example, a logger at Error
		/// (2) passes IsErrorLevel and IsFatalLevel but not IsWarnLevel.
		/// </summary>
		public bool IsWarnLevel => LogLevel >= LogWriterLevel.Warning;

		public bool IsErrorLevel => LogLevel >= LogWriterLevel.Error;

		public bool IsFatalLevel => LogLevel >= LogWriterLevel.Fatal;

		public bool IsEnabled => LogLevel > LogWriterLevel.Off;

		#endregion properties

		#region methods

		private void Write(ConsoleColor color, string text, params object[] args)
		{
			Console.ForegroundColor = color;
			// With no arguments the text is printed as-is, so braces in it are not read as format
			// items. Otherwise string.Format with the stored culture expands them and throws
			// FormatException if an index has no matching argument.
			if (args == null || args.Length == 0)
				Console.WriteLine(text);
			else
				Console.WriteLine(string.Format(culture, text, args));
			Console.ForegroundColor = currentColor;
		}

		public void Alarm(string text, params object[] args)
		{
			if (IsFatalLevel)
				Write(alarmColor, text, args);
		}

		public void Alarm(Exception exception)
		{
			if (IsFatalLevel)
			{
				Console.ForegroundColor = alarmColor;
				Console.WriteLine(exception.GetType().Name);
				Console.WriteLine(exception.Message);
				Console.WriteLine(exception.StackTrace);
				Console.ForegroundColor = currentColor;
			}
		}

		public void Alarm(string text, int arg)
		{
			if (IsFatalLevel)
				Write(alarmColor, text, arg);
		}

		public void Alarm(string text, string arg)
		{
			if (IsFatalLevel)
				Write(alarmColor, text, arg);
		}

		public void Alarm(string text, DateTime arg)
		{
			if (IsFatalLevel)
				Write(alarmColor, text, arg);
		}

		public void Comment(string text, params object[] args)
		{
			if (IsInfoLevel)
				Write(commentColor, text, args);
		}

		public void Comment(string text, int arg)
		{
			if (IsInfoLevel)
				Write(commentColor, text, arg);
		}

		public void Comment(string text, string arg)
		{
			if (IsInfoLevel)
				Write(commentColor, text, arg);
		}

		public void Comment(string text, DateTime arg)
		{
			if (IsInfoLevel)
				Write(commentColor, text, arg);
		}

		public void Error(string text, params object[] args)
		{
			if (IsErrorLevel)
				Write(errorColor, text, args);
		}

		public void Error(Exception exception)
		{
			if (IsErrorLevel)
			{
				Console.ForegroundColor = errorColor;
				Console.WriteLine(exception.GetType().Name);
				Console.WriteLine(exception.Message);
				Console.WriteLine(exception.StackTrace);
				Console.ForegroundColor = currentColor;
			}
		}

		public void Error(string text, int arg)
		{
			if (IsErrorLevel)
				Write(errorColor, text, arg);
		}

		public void Error(string text, string arg)
		{
			if (IsErrorLevel)
				Write(errorColor, text, arg);
		}

		public void Error(string text, DateTime arg)
		{
			if (IsErrorLevel)
				Write(errorColor, text, arg);
		}

		public void Warn(string text, params object[] args)
		{
			if (IsWarnLevel)
				Write(warnColor, text, args);
		}

		public void Warn(string text, int arg)
		{
			if (IsWarnLevel)
				Write(warnColor, text, arg);
		}

		public void Warn(string text, string arg)
		{
			if (IsWarnLevel)
				Write(warnColor, text, arg);
		}

		public void Warn(string text, DateTime arg)
		{
			if (IsWarnLevel)
				Write(warnColor, text, arg);
		}

		/// <summary>
		/// Routes each message class to the matching overload, which applies its own level check;
		/// any value outside the four named classes matches no case and writes nothing.
		/// </summary>
		public void Write(LogMessageClass messageClass, string text, params object[] args)
		{
			switch (messageClass)
			{
				case LogMessageClass.Info:
					Comment(text, args);
					break;
				case LogMessageClass.Warning:
					Warn(text, args);
					break;
				case LogMessageClass.Error:
					Error(text, args);
					break;
				case LogMessageClass.Fatal:
					Alarm(text, args);
					break;
			}
		}

		#endregion methods
	}
}
