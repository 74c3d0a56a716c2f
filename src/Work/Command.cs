/*
 * Describes a command as an XML-serializable list of parameters and tasks, and checks that
 * definition before it runs. Validate works in stages and stops after any stage that logs errors:
 * argument names, presence of tasks, per-task checks including calls into other commands, and
 * finally a walk of the task dependency graph. The walk starts at each task with no requirements,
 * follows the tasks that require the current one, and records every name it reaches in a
 * DependencyLink tree. A task the walk never reaches is reported as part of a cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Solid.Commands.Validation;

namespace Solid.Commands.Work
{
	public sealed class Command : NamedObject
	{
		/// <summary>
		/// Serialized inside an Arguments wrapper with one Argument element per parameter; the list
		/// starts empty, so Validate can read Count without a null check.
		/// </summary>
		[XmlArray(ElementName = "Arguments", IsNullable = false)]
		[XmlArrayItem(ElementName = "Argument")]
		public List<CommandParameter> Parameters { get; set; } = new List<CommandParameter>();

		/// <summary>
		/// With XmlElement on a list, each task is written as a sibling Task element with no
		/// wrapping element.
		/// </summary>
		[XmlElement(ElementName = "Task")]
		public List<ScheduledTask> Tasks { get; set; } = new List<ScheduledTask>();

		/// <summary>
		/// XmlSerializer needs this parameterless constructor to create the object before it fills
		/// the properties.
		/// </summary>
		public Command()
		{
		}

		internal Command(string name)
			: base(name, null)
		{
		}

		/// <summary>
		/// Joins the two words with one space, so "add" and "user" give the name "add user".
		/// </summary>
		internal Command(string verb, string subject)
		{
			Name = String.Join(" ", verb, subject);
		}

		/// <summary>
		/// The lookup is ordinal, so "Build" does not find a task named "build". A blank name or a
		/// missing task throws instead of returning null.
		/// </summary>
		internal ScheduledTask this[string name]
		{
			get
			{
				if (String.IsNullOrWhiteSpace(name))
				{
					throw new ArgumentException(Messages.NameIsRequired, nameof(name));
				}

				return Tasks.FirstOrDefault(task => name.Equals(task.Name, StringComparison.Ordinal))
					?? throw new CommandProcessingException(String.Format(Messages.TaskNotFound, name, Name));
			}
		}

		/// <summary>
		/// Indicates that the command should report only messages relevant to end-users.
		/// </summary>
		[XmlAttribute("silent")]
		public bool IsSilent { get; set; }

		public IValidationResult Validate(ITaskExecutionContext context)
		{
			var messageLog = new ValidationLog();

			if (Parameters.Count > 0)
			{
				ValidateArguments(messageLog);
			}

			if (Tasks.Count == 0)
			{
				messageLog.AddError(Messages.JobHasNoTasks, nameof(Tasks));
			}

			// Returns before the graph walk, because with bad arguments or no tasks the later
			// stages have nothing sound to check.
			if (!messageLog.IsValid)
			{
				return messageLog;
			}

			// Root tasks are the only starting points of the dependency walk below.
			var root = Tasks.Where(t => t.RequiredTasks.Count == 0).ToArray();

			if (root.Length == 0)
			{
				// This error will catch task ancestors which form a circular dependency chain
				messageLog.AddError(Messages.RootTaskRequired, nameof(Tasks));
			}

			// The cast throws InvalidCastException unless the context implements
			// IJobExecutionContext. Task errors are still gathered when no root exists, so all of
			// these problems appear in one log.
			ValidateTasks((IJobExecutionContext)context, messageLog);

			if (!messageLog.IsValid)
			{
				return messageLog;
			}

			var referencedTaskNames = new HashSet<string>(StringComparer.Ordinal);

			foreach (var task in root)
			{
				var link = new DependencyLink(task.Name, null);

				// A branch that fails is left out of link.Children, so its tasks never reach
				// referencedTaskNames and are reported by the loop below.
				HasValidTaskChain(link);

				// Example: for root A, with B requiring A and C requiring B, the names added are
				// C, B, A.
				link.GetDependencyNames().ForEach(name => referencedTaskNames.Add(name));
			}

			foreach (var task in Tasks.Where(t => !referencedTaskNames.Contains(t.Name)))
			{
				messageLog.AddError(String.Format(Messages.CircularTaskDependency, task.Name), $@"Task ""{task.Name}""");
			}

			return messageLog;
		}

		/// <summary>
		/// Errors go into a separate log first and are then merged under the "Arguments" context;
		/// each entry is labeled with the argument's 1-based position and type.
		/// </summary>
		private void ValidateArguments(ValidationLog messageLog)
		{
			var uniqueNames = new HashSet<string>(StringComparer.Ordinal);

			var i = 0;

			var results = new ValidationLog();

			foreach (var argument in Parameters)
			{
				i++;

				var context = $"Argument #{i} ({argument.GetType().Name})";

				if (argument.Name == null)
				{
					results.AddError(Messages.NameIsRequired, context);

					continue;
				}

				// An argument that fails its own checks stays out of the name set, so it causes no
				// duplicate-name errors.
				if (!argument.IsValid(results))
				{
					continue;
				}

				// Names and aliases share one ordinal set, so an alias that equals any earlier
				// name, or the argument's own name, is reported.
				if (!uniqueNames.Add(argument.Name))
				{
					results.AddError(String.Format(Messages.UniqueArgumentNameRequired, argument.Name), context);
				}

				if (argument.AliasName != null && !uniqueNames.Add(argument.AliasName))
				{
					results.AddError(String.Format(Messages.UniqueArgumentNameRequired, argument.AliasName), context);
				}
			}

			messageLog.Add(results, "Arguments");
		}

		private void ValidateTasks(IJobExecutionContext context, ValidationLog messageLog)
		{
			// Duplicates are found through ScheduledTask's Equals and GetHashCode, because the set
			// uses the default comparer.
			var tasks = new HashSet<ScheduledTask>();

			var i = 0;

			foreach (var task in Tasks)
			{
				i++;

				string failureMessage = null;

				// The checks run in this order: null name, improper name, duplicate. The first
				// failure skips every later check for this task.
				if (task.Name == null)
				{
					failureMessage = Messages.TaskNameNotSpecified;
				}
				else if (!IsProperName(task.Name))
				{
					failureMessage = String.Format(Messages.InvalidName, task.Name);
				}
				else if (!tasks.Add(task))
				{
					failureMessage = String.Format(Messages.UniqueTaskNameRequired, task.Name);
				}

				if (failureMessage != null)
				{
					var message = String.Join(" ", failureMessage, Messages.ContentValidationSkipped);

					messageLog.AddError(message, $"Task #{i} ({task.GetType().Name})");

					continue;
				}

				var contextPrefix = $@"Task ""{task.Name}"" ({task.GetType().Name})";

				var taskValidationResult = task.Validate(context);

				if (!taskValidationResult.IsValid)
				{
					messageLog.Add(taskValidationResult, contextPrefix);

					continue;
				}

				// A task that runs another command needs a reference that resolves. That command
				// must not be this one, and its call chain must not lead back here.
				if (task is JobExecutionTask jobTask && jobTask.Job.IsValid("Job", true, context, messageLog))
				{
					var command = jobTask.Job.Get(context);

					if (String.Equals(command.Name, Name, StringComparison.Ordinal))
					{
						messageLog.AddError(Messages.InvalidJobExecutionTaskReference, contextPrefix);

						continue;
					}

					var jobChainLog = new ValidationLog();

					// The chain starts at a link for this command with no parent. Deeper levels
					// compare against their ancestors, so a call back to this command is caught
					// one level down.
					if (!HasValidJobChain(command, new DependencyLink(Name), context, jobChainLog))
					{
						// A false result with an empty log means a loop was found; otherwise the
						// logged reference failures explain the result.
						if (jobChainLog.IsValid)
						{
							messageLog.AddError(String.Format(Messages.CircularCallChain, task.Name), contextPrefix);
						}
						else
						{
							messageLog.Add(jobChainLog, contextPrefix);
						}
					}
				}

				ShallowValidateDependencies(task, contextPrefix, messageLog);
			}
		}

		/// <summary>
		/// Recursive depth-first walk from link to each task that requires it, returning false once
		/// a dependent already appears among link's ancestors. Dependency names match ignoring
		/// case, while the ancestor check is ordinal. Example: from root R, if B requires R and A,
		/// and A requires B, the path R, B, A finds B again and returns false.
		/// </summary>
		private bool HasValidTaskChain(DependencyLink link)
		{
			// Fetch tasks dependent upon the named one from the link.
			// This is the *inverse* of iterating the task.RequiredTasks.

			var dependentTaskNames = Tasks
				.Where(t => t.RequiredTasks.Any(d => link.Name.Equals(d.TaskName, StringComparison.OrdinalIgnoreCase)))
				.Select(t => t.Name);

			foreach (var dependentTaskName in dependentTaskNames)
			{
				for (var possibleCircularReference = link.Parent; possibleCircularReference != null; possibleCircularReference = possibleCircularReference.Parent)
				{
					if (possibleCircularReference.Name.Equals(dependentTaskName, StringComparison.Ordinal))
					{
						return false;
					}
				}

				var childLink = new DependencyLink(dependentTaskName, link);

				if (!HasValidTaskChain(childLink))
				{
					return false;
				}

				// Important: Only add the child link if it was validated!
				link.Children.Add(childLink);

			}

			return true;
		}

		/// <summary>
		/// Follows JobExecutionTask calls between commands with the same ancestor check, skipping
		/// tasks with no job name. A reference that fails its checks is logged and also ends the
		/// walk with false.
		/// </summary>
		private static bool HasValidJobChain(Command command, DependencyLink link, IJobExecutionContext executionContext, IValidationLogger log)
		{
			foreach (var jobExecutionTask in command.Tasks.OfType<JobExecutionTask>().Where(t => t.Job?.JobName != null))
			{
				for (var possibleCircularReference = link.Parent; possibleCircularReference != null; possibleCircularReference = possibleCircularReference.Parent)
				{
					if (possibleCircularReference.Name.Equals(jobExecutionTask.Job.JobName, StringComparison.Ordinal))
					{
						return false;
					}
				}

				var childLink = new DependencyLink(jobExecutionTask.Job.JobName, link);

				if (!jobExecutionTask.Job.IsValid("Job", true, executionContext, log))
				{
					return false;
				}

				var taskCommand = jobExecutionTask.Job.Get(executionContext);

				if (taskCommand == null)
				{
					return true;
				}

				if (!HasValidJobChain(taskCommand, childLink, executionContext, log))
				{
					return false;
				}

				// Important: Only add the child link if it was validated!
				link.Children.Add(childLink);
			}

			return true;
		}

		/// <summary>
		/// Checks each requirement of one task without following chains. A missing name, a
		/// reference to the task itself, or an unknown name each logs one error labeled with the
		/// 1-based dependency number.
		/// </summary>
		private void ShallowValidateDependencies(ScheduledTask task, string contextPrefix, ValidationLog messageLog)
		{
			var taskNumber = 0;

			foreach (var dependency in task.RequiredTasks)
			{
				taskNumber++;

				var messagePrefix = $"{contextPrefix} > Dependency #{taskNumber}";

				if (dependency.TaskName == null)
				{
					messageLog.AddError(Messages.DependencyNameNotSpecified, messagePrefix);

					continue;
				}

				if (dependency.TaskName.Equals(task.Name, StringComparison.Ordinal))
				{
					messageLog.AddError(String.Format(Messages.CircularTaskDependency, task.Name), messagePrefix);

					continue;
				}

				// Names are matched ignoring case, as in the chain walk and the run.
				var existsInJob = Tasks.Any(j => dependency.TaskName.Equals(j.Name, StringComparison.OrdinalIgnoreCase));

				if (existsInJob)
				{
					continue;
				}

				messageLog.AddError(String.Format(Messages.TaskNotFound, dependency.TaskName, Name), messagePrefix);
			}
		}


		/// <summary>
		/// A node in the walk tree: Parent serves the ancestor check for cycles, and Children holds
		/// only validated branches.
		/// </summary>
		private sealed class DependencyLink
		{
			public DependencyLink(string name, DependencyLink parent = null)
			{
				Name = name;

				Parent = parent;
			}

			public List<DependencyLink> Children { get; } = new List<DependencyLink>();

			public string Name { get; }

			public DependencyLink Parent { get; }

			public IEnumerable<string> GetDependencyNames()
			{
				return Flatten(this, Children).Select(d => d.Name);
			}

			/// <summary>
			/// Post-order: each child's subtree comes before the link itself, and the link's own
			/// name is included.
			/// </summary>
			private static IEnumerable<DependencyLink> Flatten(DependencyLink link, IEnumerable<DependencyLink> dependentLinks)
			{
				return dependentLinks.SelectMany(d => Flatten(d, d.Children)).Concat(new[] { link });
			}
		}
	}
}
