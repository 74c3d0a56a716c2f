using System;

namespace Solid.Commands
{
    /// <summary>
    /// Thrown for a user's mistake: a value that can't be read, an object that can't be resolved
    /// or a command that is not found.
    /// </summary>
    public class CommandProcessingException : Exception
    {
        public CommandProcessingException(string message)
            : base(message)
        {
        }
    }
}
