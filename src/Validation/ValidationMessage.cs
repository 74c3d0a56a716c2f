using System.Diagnostics;

namespace Solid.Commands.Validation
{
	/// <summary>
	/// One message of a validation, about an object and, where given, one of its properties.
	/// </summary>
	[DebuggerDisplay("{Severity}: {ObjectName}: {Text}")]
	public class ValidationMessage
	{
		public ValidationMessage(ValidationLevel severity, string text, string objectName = null, string propertyName = null)
		{
			Severity = severity;
			Text = text;
			ObjectName = objectName;
			PropertyName = propertyName;
		}

		public ValidationLevel Severity { get; }

		public string Text { get; }

		public string ObjectName { get; }

		public string PropertyName { get; }

		public override string ToString() => Text;
	}
}
