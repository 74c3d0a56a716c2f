using Solid.Commands.Validation;

namespace Solid.Commands.Interactive
{
	public interface IUserInputProvider
	{
		/// <summary>
		/// get the confirmation information from the user.
		/// </summary>
		/// <param name="request">request that is verified.</param>
		/// <returns>true, confirmed, false to deny or null to cancel.</returns>
		bool? GetConfirmation(UserRequest request);

		/// <summary>
		/// Checks for cancelleation
		/// </summary>
		/// <returns>true when cancelled</returns>
		bool GetIsCancellationRequested();

		/// <summary>
		/// Verification of multi-line input.
		/// </summary>
		/// <param name="request"></param>
		/// <returns>input or null in case of cancellation.</returns>
		string GetVerifiedInput(VerifiableUserRequest request);

		/// <summary>
		/// masks input characters for better privacy
		/// </summary>
		/// <returns>masked input or null in case of cancellation.</returns>
		string GetVerifiedSecret(VerifiableUserRequest request);

		/// <summary>
		/// Writes a message to the user without expecting input.
		/// </summary>
		void Display(string message);

		/// <summary>
		/// Usable width in characters for laying out displayed text.
		/// </summary>
		int WindowWidth { get; }
	}
}
