/*
 * Declares how validation messages are collected: as comments, warnings, errors or exceptions,
 * optionally tagged with an object and property name, or merged from another result under a
 * context name. Every method returns a bool.
 */
using System;

namespace Solid.Commands.Validation
{
	public interface IValidationLogger
	{
		bool Add(ValidationLevel level, string message);

		bool Add(IValidationResult validationResult, string contextName);

		bool AddComment(string message);

		bool AddComment(string message, string objectName);

		bool AddComment(string message, string objectName, string propertyName);

		bool AddWarning(string message);

		bool AddWarning(string message, string objectName);

		bool AddWarning(string message, string objectName, string propertyName);

		bool AddError(string message);

		bool AddError(string message, string objectName);

		bool AddError(string message, string objectName, string propertyName);

		bool AddException(Exception ex);

		bool AddException(Exception ex, string objectName);

		bool AddException(Exception ex, string objectName, string propertyName);
	}
}
