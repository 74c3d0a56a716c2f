/*
 * Builds a console program with a help command and two greeting commands, then hands the command
 * line to a launcher whose result becomes the process exit code. The greet command declares the
 * parameters name, times (alias t) and mood, and two tasks, prepare and say. Each task input reads
 * the passed argument whose name matches its ArgumentName. The welcome command declares only name
 * and runs greet through a job execution task.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Solid.Commands;
using Solid.Commands.Interactive;
using Solid.Commands.Work;
using CommandLineStyle = Solid.Commands.Interactive.CommandLineStyle;

namespace Greeter
{
    public enum Mood
    {
        [Description("A plain hello")] Plain,
        [Description("Hello with an exclamation mark")] Cheerful
    }

    /// <summary>The first task: tells what is about to be said.</summary>
    public sealed class PrepareTask : ScheduledTask
    {
        /// <summary>
        /// Because the name is required, a missing name is asked for on the console, and a
        /// cancelled answer is logged as an error.
        /// </summary>
        [InArgument(IsRequired = true)]
        public StringInArgument Person { get; } = new StringInArgument { ArgumentName = "name" };

        protected override void Execute(ITaskExecutionContext context)
            => context.Log.Comment("Preparing a greeting for {0}.", Person.Get(context));
    }

    /// <summary>The second task, after the first: greets as often as asked.</summary>
    public sealed class GreetTask : ScheduledTask
    {
        [InArgument(IsRequired = true)]
        public StringInArgument Person { get; } = new StringInArgument { ArgumentName = "name" };

        public IntegerInArgument Times { get; } = new IntegerInArgument { ArgumentName = "times", DefaultValue = 1 };

        public EnumInArgument<Mood> Mood { get; } = new EnumInArgument<Mood> { ArgumentName = "mood" };

        protected override void Execute(ITaskExecutionContext context)
        {
            // Only Cheerful ends with an exclamation mark; any other mood, Plain included, ends
            // with a period.
            var end = Mood.Get(context) == Greeter.Mood.Cheerful ? "!" : ".";

            // Times is read again on each pass, so times 3 logs three lines; the check on the
            // times parameter rejects a passed 0 or less.
            for (var i = 0; i < Times.Get(context); i++)
            {
                context.Log.Comment("Hello, " + Person.Get(context) + end);
            }
        }
    }

    public static class Program
    {
        public static int Main()
        {
            var work = new WorkBuilder()
                .AddHelpCommand("help", "Lists the commands.")
                .AddCommand("greet", "Greets someone.", command =>
                {
                    command.WithRequiredParameter<StringParameter>("name", "Who to greet.");
                    command.WithOptionalParameter<IntegerParameter>("times", "t", "How many times.")
                        .WithValueValidation((value, log) => (int)value > 0 || log.AddError("Say it at least once."));
                    command.WithOptionalParameter<EnumParameter<Mood>>("mood", "How to greet.");
                    command.AddTask<PrepareTask>("prepare", "Prepares the greeting.");
                    command.AddTask<GreetTask>("say", "Says the greeting.").DependingOnPreviousTask();
                })
                .AddCommand("welcome", "Greets someone by running greet.", command =>
                {
                    command.WithRequiredParameter<StringParameter>("name", "Who to welcome.");
                    command.AddJobExecutionTask("greet", "greeting");
                });

            var context = UserInterfaceContext.CreateConsoleContext(CommandLineStyle.Posix, CommandFormat.SingleCommandOnly, false,
                CultureInfo.InvariantCulture, ConsoleKey.Y, ConsoleKey.N, ConsoleKey.Escape);

            return new ConsoleBasedLauncher(work, context).SafelyProcessCommandLine();
        }
    }
}
