/*
 * Resolves a command in the job execution context from a job name, taken first from a context
 * value named by ArgumentName and otherwise from the jobName attribute. Get throws when no name
 * resolves or no command matches, HasValue reports false in those cases, and IsValid logs each
 * case as a validation error. Get and HasValue cast the context to IJobExecutionContext, so any
 * other context fails there.
 */
using Solid.Commands.Validation;

using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
  [DebuggerDisplay("JobName = {JobName}")]
  public class JobInArgument : InArgument
  {
    private string jobName;

    [XmlAttribute("jobName")]
    public string JobName
    {
      get
      {
        return jobName;
      }
      set
      {
        // Whitespace-only input is stored as null and other input is trimmed, so "  " counts as
        // unspecified and " build " is stored as "build".
        jobName = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
      }
    }

    internal override ParameterType Type { get { return ParameterType.StringParameter; } }

    public Command Get(ITaskExecutionContext context)
    {
      if (context == null) { throw new ArgumentNullException(nameof(context)); }

      var jobName = GetJobNameOrDefault(context) ?? throw new InvalidOperationException(Messages.JobNameNotSpecified);

      return ((IJobExecutionContext)context).FindCommand(jobName) ?? throw new System.Collections.Generic.KeyNotFoundException(string.Format(Messages.JobNotFound, jobName));
    }

    protected override bool HasValue(ITaskExecutionContext context)
    {
      if (context == null) { throw new ArgumentNullException(nameof(context)); }

      var jobName = GetJobNameOrDefault(context);

      if (jobName == null) { return false; }

      return ((IJobExecutionContext)context).FindCommand(jobName) != null;
    }

    internal override bool IsValid(string propertyName, bool isRequired, IJobExecutionContext context, IValidationLogger messageLog)
    {
      var jobName = GetJobNameOrDefault(context);

      if (jobName == null)
      {
        return messageLog.AddError(string.Format(Messages.ValueIsRequired, ArgumentName), propertyName);
      }

      if (context.FindCommand(jobName) != null) { return true; }

      return messageLog.AddError(string.Format(Messages.JobNotFound, jobName), propertyName);
    }

    private string GetJobNameOrDefault(ITaskExecutionContext context)
    {
      // A non-null context value under ArgumentName wins over JobName, and it is used untrimmed.
      if (ArgumentName != null)
      {
        var resultByName = context.GetValue<string>(ArgumentName);

        if (resultByName != null) { return resultByName; }
      }

      return JobName;
    }
  }
}
