/*
 * Provides a logger that discards everything: every level query answers false, LogLevel is Off,
 * and every write method has an empty body. The private constructor makes the static Instance
 * field the only way to obtain one, so callers that need an ILogger but no output share that
 * single object.
 */
using System;

namespace Solid.Commands.Diagnostics
{
	public class VoidLogger : ILogger
	{
		#region constructor

		private VoidLogger() { }

		/// <summary>
		/// Typed as ILogger so callers receive the interface directly; the object holds no state,
		/// so one instance serves every caller.
		/// </summary>
		public static readonly ILogger Instance = new VoidLogger();

		#endregion constructor

		#region properties

		public bool IsEnabled => false;

		public bool IsErrorLevel => false;

		public bool IsFatalLevel => false;

		public bool IsInfoLevel => false;

		public bool IsWarnLevel => false;

		public LogWriterLevel LogLevel => LogWriterLevel.Off;

		#endregion properties

		#region methods

		public void Comment(string text, int arg) { }

		public void Comment(string text, string arg) { }

		public void Comment(string text, DateTime arg) { }

		public void Comment(string text, params object[] args) { }

		public void Error(Exception exception) { }

		public void Error(string text, string arg) { }

		public void Error(string text, int arg) { }

		public void Error(string text, DateTime arg) { }

		public void Error(string text, params object[] args) { }

		public void Alarm(string text, params object[] args) { }

		public void Alarm(Exception exception) { }

		public void Alarm(string text, int arg) { }

		public void Alarm(string text, string arg) { }

		public void Alarm(string text, DateTime arg) { }

		public void Warn(string text, int arg) { }

		public void Warn(string text, DateTime arg) { }

		public void Warn(string text, string arg) { }

		public void Warn(string text, params object[] args)
		{
		}

		public void Write(LogMessageClass messageClass, string text, params object[] args) { }

		#endregion methods
	}
}
