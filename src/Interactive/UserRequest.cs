/*
 * Models a prompt shown to the user, plus a variant that carries a check for the user's answer.
 * Both trim their text; a blank prompt is rejected, while a blank description is stored as null.
 */
using Solid.Commands.Validation;
using System;
using System.Diagnostics;

namespace Solid.Commands.Interactive
{
	[DebuggerDisplay("Prompt = {Prompt}, Description = {Description}")]
	public class UserRequest
	{
		#region constructors

		public UserRequest(string prompt, string description = null)
		{
			// Null, empty or whitespace-only prompts throw ArgumentException, e.g. "   " is
			// refused while " Name " becomes "Name".
			Prompt = !string.IsNullOrWhiteSpace(prompt) ? prompt.Trim() : throw new ArgumentException(Messages.ValueIsRequired, nameof(prompt));
			Description = string.IsNullOrWhiteSpace(description) ? null : description.Trim();
		}

		#endregion constructors

		#region properties

		public string Prompt { get; }

		public string Description { get; }

		#endregion properties
	}

	[DebuggerDisplay("Prompt = {Prompt}, Description = {Description}")]
	public class VerifiableUserRequest : UserRequest
	{
		public VerifiableUserRequest(string prompt, string description, Func<string, IValidationResult> verify) : base(prompt, description)
		{
			// verify is stored as given, with no null check.
			Verify = verify;
		}

		#region properties

		public Func<string, IValidationResult> Verify { get; }

		#endregion properties
	}
}
