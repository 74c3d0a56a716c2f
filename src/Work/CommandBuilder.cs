/*
 * Adds parameters and tasks to a single Command through fluent calls. Names are checked as each
 * item is added, and a bad name throws ArgumentException at once rather than being logged.
 * Parameter names and aliases share one namespace per command, task names form another, and both
 * comparisons ignore case. The set of other commands serves only to confirm that a job execution
 * task names a command that exists. Each add returns a builder that wraps the new item for further
 * setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solid.Commands.Work
{
	public class CommandBuilder
	{
		/// <summary>
		/// Known commands that a job execution task may call, matched by name ignoring case.
		/// </summary>
		private readonly HashSet<Command> commands;

		internal CommandBuilder(Command command, HashSet<Command> otherCommands)
		{
			Command = command;

			commands = otherCommands;
		}

		public Command Command { get; }

		public ParameterBuilder<TParameter> WithOptionalParameter<TParameter>(string name, string description) where TParameter : CommandParameter, new()
		{
			return AddParameter<TParameter>(isRequired: false, name: name, alias: null, description: description);
		}

		public ParameterBuilder<TParameter> WithOptionalParameter<TParameter>(string name, string alias, string description) where TParameter : CommandParameter, new()
		{
			return AddParameter<TParameter>(isRequired: false, name: name, alias: alias, description: description);
		}

		public ParameterBuilder<TParameter> WithOptionalPositionalParameter<TParameter>(string name, string description) where TParameter : CommandParameter, new()
		{
			return AddPositionalParameter<TParameter>(isRequired: false, name: name, description: description);
		}

		public ParameterBuilder<TParameter> WithRequiredPositionalParameter<TParameter>(string name, string description) where TParameter : CommandParameter, new()
		{
			return AddPositionalParameter<TParameter>(isRequired: true, name: name, description: description);
		}

		public ParameterBuilder<TParameter> WithRequiredParameter<TParameter>(string name, string description) where TParameter : CommandParameter, new()
		{
			return AddParameter<TParameter>(isRequired: true, name: name, alias: null, description: description);
		}

		public ParameterBuilder<TParameter> WithRequiredParameter<TParameter>(string name, string alias, string description) where TParameter : CommandParameter, new()
		{
			return AddParameter<TParameter>(isRequired: true, name: name, alias: alias, description: description);
		}

		/// <summary>
		/// Adds the supplied task as it is, with no name or duplicate checks; Command.Validate
		/// covers those later.
		/// </summary>
		public TaskBuilder<TScheduledTask> AddTask<TScheduledTask>(TScheduledTask task) where TScheduledTask : ScheduledTask
		{
			Command.Tasks.Add(task);

			return new TaskBuilder<TScheduledTask>(task: task, command: Command);
		}

		public TaskBuilder<TScheduledTask> AddTask<TScheduledTask>(string name, string description = null) where TScheduledTask : ScheduledTask, new()
		{
			var task = SafelyCreateTask<TScheduledTask>(silent: false, name: name, description: description);

			Command.Tasks.Add(task);

			return new TaskBuilder<TScheduledTask>(task: task, command: Command);
		}

		/// <summary>
		/// Name checks run before setTask, so a name changed inside the callback is not checked
		/// here and is caught only by Command.Validate.
		/// </summary>
		public TaskBuilder<TScheduledTask> AddTask<TScheduledTask>(string name, Action<TScheduledTask> setTask) where TScheduledTask : ScheduledTask, new()
		{
			if (setTask == null)
			{
				throw new ArgumentNullException(nameof(setTask));
			}

			var task = SafelyCreateTask<TScheduledTask>(silent: false, name: name, description: null);

			setTask(task);

			Command.Tasks.Add(task);

			return new TaskBuilder<TScheduledTask>(task: task, command: Command);
		}

		public TaskBuilder<TScheduledTask> AddSilentTask<TScheduledTask>(string name, string description = null) where TScheduledTask : ScheduledTask, new()
		{
			var task = SafelyCreateTask<TScheduledTask>(silent: true, name: name, description: description);

			Command.Tasks.Add(task);

			return new TaskBuilder<TScheduledTask>(task: task, command: Command);
		}

		public TaskBuilder<TScheduledTask> AddSilentTask<TScheduledTask>(string name, Action<TScheduledTask> setTask) where TScheduledTask : ScheduledTask, new()
		{
			if (setTask == null)
			{
				throw new ArgumentNullException(nameof(setTask));
			}

			var task = SafelyCreateTask<TScheduledTask>(silent: true, name: name, description: null);

			setTask(task);

			Command.Tasks.Add(task);

			return new TaskBuilder<TScheduledTask>(task: task, command: Command);
		}

		public TaskBuilder<JobExecutionTask> AddJobExecutionTask(Command command, string name, string description = null)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			// Delegates by name, so the target must also be in the known command set.
			return AddJobExecutionTask(command.Name, name, description);
		}

		public JobExecutionTaskBuilder AddJobExecutionTask(string commandName, string name, string description = null)
		{
			// Blank or whitespace-only command names throw before any lookup.
			commandName = String.IsNullOrWhiteSpace(commandName)
				? throw new ArgumentException(Messages.NameIsRequired, nameof(commandName))
				: commandName;

			var jobExists = commands.Any(j => j.Name.Equals(commandName, StringComparison.OrdinalIgnoreCase));

			if (!jobExists)
			{
				throw new ArgumentException(String.Format(Messages.JobNotFound, commandName));
			}

			// Runs before the duplicate search below, because name.Equals would throw on a null
			// name.
			AssertValidName(name);

			var taskExists = Command.Tasks.Any(t => name.Equals(t.Name, StringComparison.OrdinalIgnoreCase));

			if (taskExists)
			{
				throw new ArgumentException(String.Format(Messages.TaskNameExists, name, Command.Name), nameof(name));
			}

			var jobTask = new JobExecutionTask(name, description);

			// The task stores only the command's name; the Command itself is resolved later
			// through the execution context.
			jobTask.Job.JobName = commandName;

			Command.Tasks.Add(jobTask);

			return new JobExecutionTaskBuilder(task: jobTask, command: Command);
		}

		/// <summary>
		/// Name and alias are both checked before the parameter is built, so a failure adds nothing
		/// to the command.
		/// </summary>
		private ParameterBuilder<TParameter> AddParameter<TParameter>(bool isRequired, string name, string alias, string description) where TParameter : CommandParameter, new()
		{
			AssertValidParameterName(name);

			if (alias != null)
			{
				AssertValidParameterName(alias);
			}

			var parameter = new TParameter
			{
				AliasName = alias,
				Description = description,
				IsRequired = isRequired,
				Name = name
			};

			Command.Parameters.Add(parameter);

			return new ParameterBuilder<TParameter>(parameter);
		}

		/// <summary>
		/// Positional parameters take no alias and are flagged IsPositional.
		/// </summary>
		private ParameterBuilder<TParameter> AddPositionalParameter<TParameter>(bool isRequired, string name, string description) where TParameter : CommandParameter, new()
		{
			AssertValidParameterName(name);

			var parameter = new TParameter
			{
				Description = description,
				IsPositional = true,
				IsRequired = isRequired,
				Name = name
			};

			Command.Parameters.Add(parameter);

			return new ParameterBuilder<TParameter>(parameter);
		}

		/// <summary>
		/// Checks run in order: empty name, improper form, then a case-insensitive clash with an
		/// existing task, so "Build" is rejected when "build" exists.
		/// </summary>
		private TScheduledTask SafelyCreateTask<TScheduledTask>(bool silent, string name, string description = null) where TScheduledTask : ScheduledTask, new()
		{
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentException(Messages.TaskNameNotSpecified, nameof(name));
			}

			if (!NamedObject.IsProperName(name))
			{
				throw new ArgumentException(String.Format(Messages.InvalidName, name), nameof(name));
			}

			if (Command.Tasks.Any(t => name.Equals(t.Name, StringComparison.OrdinalIgnoreCase)))
			{
				throw new ArgumentException(String.Format(Messages.TaskNameExists, name, Command.Name), nameof(name));
			}

			return new TScheduledTask
			{
				Name = name,
				Description = description,
				Silent = silent
			};
		}

		/// <summary>
		/// Example: if a parameter is named "output" with alias "o", adding "O" or "Output" as a
		/// name or an alias throws.
		/// </summary>
		private void AssertValidParameterName(string name)
		{
			AssertValidName(name);

			if (Command.Parameters.Any(a => name.Equals(a.Name, StringComparison.OrdinalIgnoreCase) || name.Equals(a.AliasName, StringComparison.OrdinalIgnoreCase)))
			{
				throw new ArgumentException(String.Format(Messages.ArgumentNameOrAliasExists, Command.Name, name));
			}
		}

		/// <summary>
		/// Needs no command state; unlike the other checks, it throws without naming the parameter.
		/// </summary>
		private static void AssertValidName(string name)
		{
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentException(Messages.NameIsRequired);
			}

			if (!NamedObject.IsProperName(name))
			{
				throw new ArgumentException(String.Format(Messages.InvalidName, name));
			}
		}
	}
}
