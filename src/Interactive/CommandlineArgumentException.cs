using System;

namespace Solid.Commands.Interactive
{
	/// <summary>
	/// Thrown for a malformed command line.
	/// </summary>
	public class CommandlineArgumentException : Exception
	{
		public CommandlineArgumentException(string message)
			: base(message)
		{
		}
	}
}
