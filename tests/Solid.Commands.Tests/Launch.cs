using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Solid.Commands.Interactive;
using Solid.Commands.Work;
using Xunit;

// The tests redirect the console, so none of them may run beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solid.Commands.Tests
{
	/// <summary>
	/// Runs a command line through ConsoleBasedLauncher, as a program does, and captures what it
	/// writes to the console.
	/// </summary>
	internal static class Launch
	{
		public static (int ExitCode, string Output) Run(IWorkProvider work, string commandLine,
			Interactive.CommandLineStyle style = Interactive.CommandLineStyle.Portable, CommandFormat format = CommandFormat.SingleCommandOnly,
			IUserInputProvider inputProvider = null, CancellationToken token = default, string input = "")
		{
			var context = new UserInterfaceContext(style, format, false, CultureInfo.InvariantCulture, inputProvider);

			return Run(new ConsoleBasedLauncher(work, context), commandLine, token, input);
		}

		public static (int ExitCode, string Output) Run(ConsoleBasedLauncher launcher, string commandLine, CancellationToken token = default, string input = "")
		{
			return OnConsole(input, () => token.CanBeCanceled ? launcher.Process(commandLine, 8, token) : launcher.Process(commandLine));
		}

		/// <summary>Runs with the input given as the console's and returns what it wrote.</summary>
		public static (int ExitCode, string Output) OnConsole(string input, Func<int> run)
		{
			var output = new StringWriter();
			var (oldOut, oldIn) = (Console.Out, Console.In);

			Console.SetOut(output);
			Console.SetIn(new StringReader(input));
			try
			{
				var exitCode = run();

				return (exitCode, output.ToString());
			}
			finally
			{
				Console.SetOut(oldOut);
				Console.SetIn(oldIn);
			}
		}
	}

	/// <summary>Logs its own name, so the output shows which tasks ran, in which order.</summary>
	public class LogTask : ScheduledTask
	{
		protected override void Execute(ITaskExecutionContext context)
		{
			context.Log.Comment("ran " + Name);
		}
	}

	/// <summary>Fails as a user's mistake does.</summary>
	public class FailTask : ScheduledTask
	{
		protected override void Execute(ITaskExecutionContext context)
		{
			throw new CommandProcessingException("failed " + Name);
		}
	}

	/// <summary>Fails as a defect does.</summary>
	public class CrashTask : ScheduledTask
	{
		protected override void Execute(ITaskExecutionContext context)
		{
			throw new InvalidOperationException("crashed " + Name);
		}
	}

	/// <summary>Runs long enough for the launcher to poll for cancellation.</summary>
	public class SlowTask : ScheduledTask
	{
		protected override void Execute(ITaskExecutionContext context)
		{
			Thread.Sleep(100);
			context.Log.Comment("ran " + Name);
		}
	}
}
