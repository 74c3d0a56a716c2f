/*
 * Gathers validation messages of any severity into one list, which is also the lock for every read
 * and write. The log stays valid until an Error is added. Each Add reports whether its own message
 * was not an error, so a check can end with the logging call. Nested results are merged with their
 * object names prefixed by a context name, and the ToString overloads join the texts of the
 * messages at or above a severity threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solid.Commands.Validation
{
	/// <summary>
	/// Collects validation messages. The Add methods return false for an error and true otherwise,
	/// so a check can return the result of logging its failure.
	/// </summary>
	public class ValidationLog : IValidationLogger, IValidationResult
	{
		private readonly List<ValidationMessage> messages = new List<ValidationMessage>();

		public bool IsValid
		{
			get
			{
				lock (messages)
				{
					// An empty log, or one holding only comments and warnings, is valid.
					return messages.All(m => m.Severity != ValidationLevel.Error);
				}
			}
		}

		public bool Add(ValidationLevel level, string message) => Add(new ValidationMessage(level, message));

		/// <summary>
		/// Takes the result's messages over with the context name before their object names.
		/// </summary>
		public bool Add(IValidationResult validationResult, string contextName)
		{
			foreach (var message in validationResult.GetResults(ValidationLevel.Informational))
			{
				// With context greet, a message about times becomes greet > times, and a message
				// without an object name gets just greet.
				var objectName = message.ObjectName == null ? contextName : string.Join(" > ", contextName, message.ObjectName);

				Add(new ValidationMessage(message.Severity, message.Text, objectName, message.PropertyName));
			}

			// Returns the merged result's own validity, not that of this whole log.
			return validationResult.IsValid;
		}

		public bool AddComment(string message) => AddComment(message, null, null);

		public bool AddComment(string message, string objectName) => AddComment(message, objectName, null);

		public bool AddComment(string message, string objectName, string propertyName) => Add(new ValidationMessage(ValidationLevel.Informational, message, objectName, propertyName));

		public bool AddWarning(string message) => AddWarning(message, null, null);

		public bool AddWarning(string message, string objectName) => AddWarning(message, objectName, null);

		public bool AddWarning(string message, string objectName, string propertyName) => Add(new ValidationMessage(ValidationLevel.Warning, message, objectName, propertyName));

		public bool AddError(string message) => AddError(message, null, null);

		public bool AddError(string message, string objectName) => AddError(message, objectName, null);

		public bool AddError(string message, string objectName, string propertyName) => Add(new ValidationMessage(ValidationLevel.Error, message, objectName, propertyName));

		public bool AddException(Exception ex) => AddException(ex, null, null);

		public bool AddException(Exception ex, string objectName) => AddException(ex, objectName, null);

		public bool AddException(Exception ex, string objectName, string propertyName) => AddError(ex.Message, objectName, propertyName);

		public IEnumerable<ValidationMessage> GetResults(ValidationLevel treshold = ValidationLevel.Error)
		{
			lock (messages)
			{
				// Copies the matches inside the lock so callers enumerate a snapshot; the default
				// threshold keeps Error and any higher level.
				return messages.Where(m => m.Severity >= treshold).ToArray();
			}
		}

		public string ToString(ValidationLevel treshold, string separator = " ") => string.Join(separator, GetResults(treshold).Select(m => m.Text));

		public string ToString(string separator = " ") => ToString(ValidationLevel.Informational, separator);

		public override string ToString() => ToString(" ");

		private bool Add(ValidationMessage message)
		{
			lock (messages)
			{
				messages.Add(message);
			}

			// Warnings and comments return true and errors return false, whatever is already in
			// the log.
			return message.Severity != ValidationLevel.Error;
		}
	}
}
