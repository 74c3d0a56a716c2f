/*
 * Checks command-line parsing. All three styles give the task the same values, and a POSIX switch
 * takes the next token only for a boolean. A two-word command is found in either word order,
 * explanation, help and verify requests reach their modes, and malformed lines throw. Most tests
 * reuse ParameterTests.CreateWork and compare EchoTask's bar-separated line.
 */
using System;
using Solid.Commands.Interactive;
using Solid.Commands.Work;
using Xunit;

namespace Solid.Commands.Tests
{
	public class ParsingTests
	{
		[Theory]
		[InlineData(Interactive.CommandLineStyle.Dos, "all /text:\"a b\" /c:3 /flag /color:red")]
		[InlineData(Interactive.CommandLineStyle.Portable, "all \"-text=a b\" -c=3 -flag -color=red")]
		[InlineData(Interactive.CommandLineStyle.Posix, "all --text \"a b\" -c 3 --flag --color=red")]
		public void EachStyleGivesTheTaskTheSameValues(Interactive.CommandLineStyle style, string commandLine)
		{
			// Only text, flag, count and color are given, so the other fields are empty, and red
			// becomes Red.
			Assert.Equal((0, "a b|True|||3||Red||" + Environment.NewLine), Launch.Run(ParameterTests.CreateWork(), commandLine, style));
		}

		[Fact]
		public void APosixSwitchTakesTheNextTokenOnlyWhenItIsABoolean()
		{
			var work = ParameterTests.CreateWork();

			// In the first line, a is not a boolean, so --flag alone means True and a fills the
			// positional text. In the second, false becomes the flag's value.
			Assert.Equal((0, "a|True|||||||" + Environment.NewLine), Launch.Run(work, "all --flag a", Interactive.CommandLineStyle.Posix));
			Assert.Equal((0, "a|False|||||||" + Environment.NewLine), Launch.Run(work, "all --flag false a", Interactive.CommandLineStyle.Posix));
		}

		[Theory]
		[InlineData(CommandFormat.VerbAndSubject, "add user")]
		[InlineData(CommandFormat.SubjectAndVerb, "user add")]
		public void ATwoWordCommandIsFound(CommandFormat format, string commandLine)
		{
			var builder = new WorkBuilder();
			builder.AddVerbAndSubject("add", "user").AddTask<LogTask>("a");

			Assert.Equal((0, "ran a" + Environment.NewLine), Launch.Run(new ConsoleBasedLauncher(builder, format: format), commandLine));
		}

		[Fact]
		public void ExplanationHelpAndVerifyRequestsReachTheirMode()
		{
			var work = ParameterTests.CreateWork();

			Assert.Contains(Messages.IntegerDescription.Substring(0, 10), Launch.Run(work, "all -c?").Output);
			// The usage line shows text as positional and flag as optional, in brackets.
			Assert.Contains(" all text [-flag", Launch.Run(work, "all -h").Output);
			Assert.Equal((0, Messages.OK + Environment.NewLine), Launch.Run(work, "all x -verify"));
		}

		[Theory]
		[InlineData("all x -nope=1", "ArgumentNotSupported", "nope")]
		[InlineData("all x -c", "ParameterValueMissing", "count")]
		[InlineData("all x y", "ArgumentNotSupported", "y")]
		public void AMalformedCommandLineIsRefused(string commandLine, string message, string name)
		{
			var error = Assert.Throws<CommandlineArgumentException>(() => Launch.Run(ParameterTests.CreateWork(), commandLine));

			// Each message takes the offending name as its only format argument.
			Assert.Equal(string.Format(Messages.ResourceManager.GetString(message), name), error.Message);
		}
	}
}
