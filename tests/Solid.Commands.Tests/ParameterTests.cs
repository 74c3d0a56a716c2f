/*
 * Checks several things about parameters. Every parameter kind is read from a command line and
 * reaches a task. An unreadable value throws, a value refused by validation aborts with exit code
 * 8, and a command loads from XML. Command names must be proper and unique. CreateWork builds the
 * all command that ParsingTests also uses, and EchoTask joins every value with bars so one line
 * shows them all.
 */
using System;
using System.Globalization;
using Solid.Commands.Work;
using Xunit;

namespace Solid.Commands.Tests
{
	public class ParameterTests
	{
		/// <summary>
		/// The options come in a different order from the output, and count is given by its alias
		/// c.
		/// </summary>
		internal const string AllKinds = "all hello -flag -when=2024-05-06T07:08:09 -amount=1.5 -c=3 -big=5000000000 -color=green -span=01:02:03 -id=6f9619ff-8b86-d011-b42d-00cf4fc964ff";

		/// <summary>
		/// The fields follow EchoTask's order: text, flag, when, amount, count, big, color, span,
		/// id. The lowercase green comes back as the member Green.
		/// </summary>
		internal const string AllValues = "hello|True|2024-05-06T07:08:09|1.5|3|5000000000|Green|01:02:03|6f9619ff-8b86-d011-b42d-00cf4fc964ff";

		/// <summary>
		/// A command with a parameter of every kind: a required positional text, an integer with an
		/// alias that must be positive, and optional others.
		/// </summary>
		internal static WorkBuilder CreateWork()
		{
			return new WorkBuilder().AddCommand("all", null, c =>
			{
				c.WithRequiredPositionalParameter<StringParameter>("text", null);
				c.WithOptionalParameter<BooleanParameter>("flag", null);
				c.WithOptionalParameter<DateTimeParameter>("when", null);
				c.WithOptionalParameter<DecimalParameter>("amount", null);
				c.WithOptionalParameter<LongParameter>("big", null);
				c.WithOptionalParameter<EnumParameter<Color>>("color", null);
				c.WithOptionalParameter<TimeSpanParameter>("span", null);
				c.WithOptionalParameter<UuidParameter>("id", null);
				c.WithOptionalParameter<IntegerParameter>("count", "c", null)
					.WithValueValidation((value, log) => (int)value > 0 || log.AddError("count must be positive"));
				c.AddTask<EchoTask>("echo");
			});
		}

		[Fact]
		public void EveryKindOfValueReachesTheTask()
		{
			var (exitCode, output) = Launch.Run(CreateWork(), AllKinds);

			Assert.Equal(0, exitCode);
			Assert.Equal(AllValues + Environment.NewLine, output);
		}

		[Fact]
		public void AValueTheParameterCannotReadIsRefused()
		{
			// Since x is not an integer, the launcher throws instead of returning an exit code.
			var error = Assert.Throws<CommandProcessingException>(() => Launch.Run(CreateWork(), "all hello -c=x"));

			Assert.Equal(string.Format(Messages.CannotResolveArgument, "x"), error.Message);
		}

		[Fact]
		public void AValueTheValidationRefusesAbortsTheRunWithItsMessage()
		{
			// 0 reads as an integer but fails the positive check, so validation aborts before echo
			// writes anything.
			var (exitCode, output) = Launch.Run(CreateWork(), "all hello -c=0");

			Assert.Equal(8, exitCode);
			Assert.Contains("count must be positive", output);
			Assert.DoesNotContain("hello|", output);
		}

		[Fact]
		public void AWorkDefinitionLoadsFromXml()
		{
			var xml = @"<WorkDefinition xmlns=""http://nl.solid.commands"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
  <Job name=""all"">
    <Arguments>
      <Argument xsi:type=""StringParameter"" name=""text"" required=""true"" positional=""true"" />
      <Argument xsi:type=""IntegerParameter"" name=""count"" alias=""c"" />
    </Arguments>
    <Task xsi:type=""EchoTask"" name=""echo"" />
  </Job>
</WorkDefinition>";
			var work = new WorkBuilder(WorkDefinition.Load(xml, typeof(EchoTask).Assembly));

			// Only text and count are declared, so the seven other fields are empty. string.Join
			// still writes all nine fields, separated by eight bars.
			Assert.Equal((0, "hello||||3||||" + Environment.NewLine), Launch.Run(work, "all hello -c=3"));
		}

		[Fact]
		public void CommandsAreKnownByProperUniqueNames()
		{
			var builder = new WorkBuilder();

			// The first x is accepted. A second x is a duplicate, 1x starts with a digit, and x-y
			// holds a hyphen, which is neither a letter nor a digit.
			builder.AddCommand("x");
			Assert.Throws<ArgumentException>(() => builder.AddCommand("x"));
			Assert.Throws<ArgumentException>(() => builder.AddCommand("1x"));
			Assert.Throws<ArgumentException>(() => builder.AddCommand("x-y"));
		}
	}

	public enum Color
	{
		Red,
		Green
	}

	/// <summary>Writes every value it receives, in the invariant culture, separated by bars.</summary>
	public class EchoTask : ScheduledTask
	{
		/// <summary>
		/// Text is required and positional in CreateWork, so the first bare word after the command
		/// fills it.
		/// </summary>
		[InArgument(IsRequired = true)]
		public StringInArgument Text { get; } = new StringInArgument { ArgumentName = "text" };

		public BooleanInArgument Flag { get; } = new BooleanInArgument { ArgumentName = "flag" };

		public DateTimeInArgument When { get; } = new DateTimeInArgument { ArgumentName = "when" };

		public DecimalInArgument Amount { get; } = new DecimalInArgument { ArgumentName = "amount" };

		public IntegerInArgument Count { get; } = new IntegerInArgument { ArgumentName = "count" };

		public LongInArgument Big { get; } = new LongInArgument { ArgumentName = "big" };

		public EnumInArgument<Color> Color { get; } = new EnumInArgument<Color> { ArgumentName = "color" };

		public TimeSpanInArgument Span { get; } = new TimeSpanInArgument { ArgumentName = "span" };

		public UuidInArgument Id { get; } = new UuidInArgument { ArgumentName = "id" };

		protected override void Execute(ITaskExecutionContext context)
		{
			// When is formatted sortable and Amount is formatted invariant, so the output does not
			// depend on culture. An absent value stays null through ?., and string.Join writes it
			// as empty.
			context.Log.Comment(string.Join("|", Text.Get(context), Flag.Get(context), When.Get(context)?.ToString("s"),
				Amount.Get(context)?.ToString(CultureInfo.InvariantCulture), Count.Get(context), Big.Get(context), Color.Get(context),
				Span.Get(context), Id.Get(context)));
		}
	}
}
