/*
 * Runs commands end to end through Launch and checks how tasks are scheduled and finish. It covers
 * dependency order, verbose status reports, tasks that run only after an abort, a task's exception
 * reaching the caller, and required parameters checked before any task. It also covers a job
 * execution task calling another command, -verify checks, the command list for a blank line, and
 * cancellation. Exit code 8 marks an aborted run, and 1 a failed verification or a canceled run.
 */
using System;
using System.Globalization;
using System.Threading;
using Solid.Commands.Interactive;
using Solid.Commands.Work;
using Xunit;

namespace Solid.Commands.Tests
{
	public class RunningTests
	{
		[Fact]
		public void TasksRunInTheOrderOfTheirDependencies()
		{
			// "a" is slow, so the others would end first if they did not wait for it; "d" waits for
			// the quick "x" and for "c". When "x" runs beside "a" depends on the machine's threads.
			var work = new WorkBuilder().AddCommand("build", null, c =>
			{
				c.AddTask<SlowTask>("a");
				c.AddTask<LogTask>("b").DependingOnTask("a");
				// Task c must follow b in the expected order, so its previous task is b, the one
				// added just before it.
				c.AddTask<LogTask>("c").DependingOnPreviousTask();
				c.AddTask<LogTask>("x");
				c.AddTask<LogTask>("d").DependingOnTask("x").DependingOnTask("c");
			});

			var (exitCode, output) = Launch.Run(work, "build");

			Assert.Equal(0, exitCode);
			var lines = output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
			// Without x the order is fixed, since b, c and d each wait on the task before them.
			Assert.Equal(new[] { "ran a", "ran b", "ran c", "ran d" }, Array.FindAll(lines, l => l != "ran x"));
			// This also fails if x never ran, because IndexOf then gives -1.
			Assert.InRange(Array.IndexOf(lines, "ran x"), 0, Array.IndexOf(lines, "ran d") - 1);
		}

		[Fact]
		public void AVerboseRunReportsTheStatusOfEachTask()
		{
			var work = new WorkBuilder().AddCommand("build", null, c => c.AddTask<LogTask>("a"));
			var context = new UserInterfaceContext(Interactive.CommandLineStyle.Portable, CommandFormat.SingleCommandOnly, false, CultureInfo.InvariantCulture);

			// With isVerbose, the output also holds task a's Processing and Completed status
			// changes.
			var output = Launch.Run(new ConsoleBasedLauncher(work, context, isVerbose: true), "build").Output;

			Assert.Contains(string.Format(Messages.TaskStatusChanged, "a", "build", Messages.ProcessingWord), output);
			Assert.Contains(string.Format(Messages.TaskStatusChanged, "a", "build", Messages.CompletedWord), output);
		}

		[Theory]
		[InlineData(true, 8)]
		[InlineData(false, 0)]
		public void ATaskThatRequiresAnAbortRunsOnlyWhenItsDependencyFails(bool fails, int expectedExitCode)
		{
			var work = new WorkBuilder().AddCommand("build", null, c =>
			{
				if (fails)
				{
					c.AddTask<FailTask>("a");
				}
				else
				{
					c.AddTask<LogTask>("a");
				}

				c.AddTask<LogTask>("b").DependingOnTask("a");
				// c requires a to end aborted, so it runs only when a fails, and b is skipped
				// then. A skipped task leaves the command completed, so the exit code follows a
				// alone.
				c.AddTask<LogTask>("c").DependingOnTask("a", ProcessingStatus.Aborted);
			});

			var (exitCode, output) = Launch.Run(work, "build");

			Assert.Equal(expectedExitCode, exitCode);
			Assert.Equal(fails, output.Contains("ran c"));
			Assert.Equal(!fails, output.Contains("ran b"));
		}

		[Fact]
		public void AnExceptionOfATaskReachesTheCaller()
		{
			var work = new WorkBuilder().AddCommand("build", null, c => c.AddTask<CrashTask>("a"));

			// This exception is not a CommandProcessingException, so Run rethrows it instead of
			// marking the task aborted.
			Assert.Equal("crashed a", Assert.Throws<InvalidOperationException>(() => Launch.Run(work, "build")).Message);
		}

		[Fact]
		public void AMissingRequiredParameterAbortsBeforeAnyTask()
		{
			var work = new WorkBuilder().AddCommand("greet", null, c =>
			{
				c.WithRequiredParameter<StringParameter>("name", null);
				c.AddTask<LogTask>("a");
			});

			// Validate finds name missing, so no task activation is started.
			var (exitCode, output) = Launch.Run(work, "greet");

			Assert.Equal(8, exitCode);
			Assert.Contains(string.Format(Messages.ParameterValueMissing, "name"), output);
			Assert.DoesNotContain("ran a", output);
		}

		[Fact]
		public void AJobExecutionTaskRunsTheNamedCommandWithTheArgumentsItDeclaresOfTheSameType()
		{
			var builder = new WorkBuilder();
			builder.AddCommand("inner", null, c =>
			{
				c.WithOptionalParameter<StringParameter>("name", null);
				// The enum types differ from outer's, so JobExecutionTask copies name but not
				// color into inner. x greets Ann, and onFailure does not run.
				c.WithOptionalParameter<EnumParameter<DayOfWeek>>("color", null);
				c.AddTask<NameTask>("x");
				c.AddTask<LogTask>("onFailure").DependingOnTask("x", ProcessingStatus.Aborted);
			});
			builder.AddCommand("outer", null, c =>
			{
				c.WithOptionalParameter<StringParameter>("name", null);
				c.WithOptionalParameter<EnumParameter<Color>>("color", null);
				c.AddTask<LogTask>("before");
				c.AddJobExecutionTask("inner", "call").DependingOnTask("before");
				c.AddTask<LogTask>("after").DependingOnTask("call");
			});

			var (exitCode, output) = Launch.Run(builder, "outer -name=Ann -color=red");

			Assert.Equal(0, exitCode);
			Assert.Equal(new[] { "ran before", "hello Ann", "ran after" }, output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
		}

		[Theory]
		[InlineData("b", 1)]
		[InlineData("ROOT", 0)]
		public void VerifyReportsACircularTaskDependencyButNotADifferenceInLetterCase(string dependency, int expectedExitCode)
		{
			var work = new WorkBuilder().AddCommand("build", null, c =>
			{
				c.AddTask<LogTask>("root");
				c.AddTask<LogTask>("a").DependingOnTask("root");
				c.AddTask<LogTask>("b").DependingOnTask("a");
				// Replaces the second task's dependency. With b, tasks a and b wait on each other.
				// ROOT differs from root only in case, and dependencies are matched ignoring case.
				c.Command.Tasks[1].RequiredTasks[0] = new TaskDependency(dependency);
			});

			var (exitCode, output) = Launch.Run(work, "build -verify");

			Assert.Equal(expectedExitCode, exitCode);
			Assert.Equal(expectedExitCode == 1, output.Contains(string.Format(Messages.CircularTaskDependency, "a")));
		}

		[Fact]
		public void VerifyReportsACircularCallChain()
		{
			var builder = new WorkBuilder();
			var one = builder.AddCommand("one");
			builder.AddCommand("two").AddJobExecutionTask("one", "callOne");
			// one calls two and two calls one, so the chain loops back. Verifying one reports it
			// at callTwo.
			one.AddJobExecutionTask("two", "callTwo");

			var (exitCode, output) = Launch.Run(builder, "one -verify");

			Assert.Equal(1, exitCode);
			Assert.Contains(string.Format(Messages.CircularCallChain, "callTwo"), output);
		}

		[Fact]
		public void VerifyPrintsOkForASoundCommandAndItsExplanationOnRequest()
		{
			var work = new WorkBuilder().AddCommand("build", null, c => c.AddTask<LogTask>("a"));

			Assert.Equal((0, Messages.OK + Environment.NewLine), Launch.Run(work, "build -verify"));
			Assert.Equal((0, Messages.ValidateSwitchDescription + Environment.NewLine), Launch.Run(work, "build -verify?"));
		}

		[Fact]
		public void ABlankLineListsTheCommands()
		{
			var work = new WorkBuilder()
				.AddHelpCommand("help", "Lists the commands.")
				.AddCommand("build", "Builds it.", c => c.AddTask<LogTask>("a"));

			// A line holding only a space counts as blank and lists each command beside its
			// description.
			var (exitCode, output) = Launch.Run(work, " ");

			Assert.Equal(0, exitCode);
			Assert.Matches(@"build +Builds it\.", output);
			Assert.Matches(@"help +Lists the commands\.", output);
		}

		[Fact]
		public void ACanceledRunStartsNoTaskAndGivesOne()
		{
			var work = new WorkBuilder().AddCommand("build", null, c => c.AddTask<LogTask>("a"));

			// The token is canceled before the run, so Run starts no activation and the command
			// ends canceled with exit code 1.
			var (exitCode, output) = Launch.Run(work, "build", token: new CancellationToken(true));

			Assert.Equal(1, exitCode);
			Assert.DoesNotContain("ran a", output);
		}

		[Fact]
		public void ALongRunWithoutAnInputProviderCompletes()
		{
			// The launcher polls for cancellation while a task runs; without an input provider
			// there is nothing to poll.
			var work = new WorkBuilder().AddCommand("build", null, c => c.AddTask<SlowTask>("a"));

			// Launch.Run passes no input provider here, so the run must end on its own after
			// SlowTask's 100 ms sleep.
			Assert.Equal((0, "ran a" + Environment.NewLine), Launch.Run(work, "build"));
		}
	}

	/// <summary>Greets the person named by the "name" argument.</summary>
	public class NameTask : ScheduledTask
	{
		/// <summary>
		/// In the console tests, the missing value is asked for under Person, though the argument
		/// is named name.
		/// </summary>
		[InArgument(IsRequired = true)]
		public StringInArgument Person { get; } = new StringInArgument { ArgumentName = "name" };

		protected override void Execute(ITaskExecutionContext context)
		{
			context.Log.Comment("hello " + Person.Get(context));
		}
	}
}
