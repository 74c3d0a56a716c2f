using System;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Marks a task's <see cref="InArgument"/> property; a required one must have a value before
    /// the task runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class InArgumentAttribute : Attribute
    {
        public bool IsRequired { get; set; }
    }
}
