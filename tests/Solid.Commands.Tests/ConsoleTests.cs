/*
 * Tests how the console launcher prompts for required inputs. A missing input is asked for, an
 * answer that does not convert is asked again, a command can be given by name as an answer, and no
 * answer aborts with exit code 8. The last test drives ConsoleInputProvider directly for
 * confirmations and a secret. Run builds three one-task commands and passes the given text to
 * Launch.Run as the console's input.
 */
using System;
using System.Globalization;
using Solid.Commands.Interactive;
using Solid.Commands.Validation;
using Solid.Commands.Work;
using Xunit;

namespace Solid.Commands.Tests
{
	public class ConsoleTests
	{
		private static (int ExitCode, string Output) Run(string commandLine, string input)
		{
			var work = new WorkBuilder()
				.AddCommand("hello", null, c => c.AddTask<NameTask>("greet"))
				.AddCommand("count", null, c => c.AddTask<CountTask>("count"))
				.AddCommand("call", null, c => c.AddTask<FindTask>("find"));
			// Y, N and Escape are the keys the confirmation test answers with y, n and escape,
			// which give true, false and null.
			var context = UserInterfaceContext.CreateConsoleContext(Interactive.CommandLineStyle.Portable, CommandFormat.SingleCommandOnly, false,
				CultureInfo.InvariantCulture, ConsoleKey.Y, ConsoleKey.N, ConsoleKey.Escape);

			return Launch.Run(new ConsoleBasedLauncher(work, context), commandLine, input: input);
		}

		[Fact]
		public void AMissingRequiredInputIsAskedFor()
		{
			var (exitCode, output) = Run("hello", "Ann\n\n");

			Assert.Equal(0, exitCode);
			Assert.Contains("Person", output);
			// The greeting must be the output's last line, after a prompt that shows Person.
			Assert.EndsWith("hello Ann" + Environment.NewLine, output);
		}

		[Fact]
		public void AnAnswerThatDoesNotReadAsTheInputsTypeIsAskedAgain()
		{
			// Since x does not read as an integer, its error is shown and the prompt repeats until
			// 3 is given.
			var (exitCode, output) = Run("count", "x\n\n3\n\n");

			Assert.Equal(0, exitCode);
			Assert.Contains(string.Format(Messages.CannotResolveArgument, "x"), output);
			Assert.EndsWith("count 3" + Environment.NewLine, output);
		}

		[Theory]
		[InlineData("hello", 0, "found hello")]
		[InlineData("nosuch", 8, "Target: The command \"nosuch\" was not found.\nCommand \"call\": aborted.")]
		public void ACommandAskedForIsFoundByItsName(string answer, int expectedExitCode, string expectedOutput)
		{
			// For nosuch, Target cannot be resolved, so the output ends with the message for
			// Target and then the aborted status of call.
			var (exitCode, output) = Run("call", answer + "\n\n");

			Assert.Equal(expectedExitCode, exitCode);
			Assert.EndsWith(expectedOutput.Replace("\n", Environment.NewLine) + Environment.NewLine, output);
		}

		[Fact]
		public void AnUnansweredRequiredInputAbortsTheCommand()
		{
			// With no input, the prompt gets no answer, so Person is reported as required and the
			// greeting is never written.
			var (exitCode, output) = Run("hello", "");

			Assert.Equal(8, exitCode);
			Assert.Contains("Person: " + Messages.ValueIsRequired, output);
			Assert.DoesNotContain("hello ", output);
		}

		[Fact]
		public void ConfirmationAndSecretReturnWhatWasTypedAndNullOnCancel()
		{
			var provider = new ConsoleInputProvider(CultureInfo.InvariantCulture, ConsoleKey.Y, ConsoleKey.N, ConsoleKey.Escape, '*');
			var question = new UserRequest("Go on?");
			var secret = new VerifiableUserRequest("Password", null, text => new ValidationLog());

			Launch.OnConsole("y\nn\nescape\ns3cret\n", () =>
			{
				Assert.True(provider.GetConfirmation(question));
				Assert.False(provider.GetConfirmation(question));
				Assert.Null(provider.GetConfirmation(question));
				Assert.Equal("s3cret", provider.GetVerifiedSecret(secret));
				// The input is used up by this point, and the request returns null.
				Assert.Null(provider.GetVerifiedSecret(secret));
				return 0;
			});
		}
	}

	/// <summary>Writes the name of the command it is given.</summary>
	public class FindTask : ScheduledTask
	{
		[InArgument(IsRequired = true)]
		public JobInArgument Target { get; } = new JobInArgument { ArgumentName = "target" };

		protected override void Execute(ITaskExecutionContext context)
		{
			context.Log.Comment("found " + Target.Get(context).Name);
		}
	}

	/// <summary>Writes the number it is given.</summary>
	public class CountTask : ScheduledTask
	{
		[InArgument(IsRequired = true)]
		public IntegerInArgument Count { get; } = new IntegerInArgument { ArgumentName = "count" };

		protected override void Execute(ITaskExecutionContext context)
		{
			context.Log.Comment("count " + Count.Get(context));
		}
	}
}
