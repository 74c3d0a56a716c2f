using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Solid.Commands.Work
{
    /// <summary>
    /// The task of the help command: writes the usage line and every command of the work
    /// definition with its description, in two columns.
    /// </summary>
    internal sealed class HelpDisplayTask : ScheduledTask
    {
        private readonly Func<WorkDefinition> getWorkDefinition;

        public HelpDisplayTask(string name, Func<WorkDefinition> getWorkDefinition) : base(name) {
            this.getWorkDefinition = getWorkDefinition;
        }

        protected override void Execute(ITaskExecutionContext context) {
            var commands = getWorkDefinition().Commands.OrderBy(c => c.Name).ToArray();
            var builder = new StringBuilder();

            builder.AppendLine(Messages.Usage + ":");
            builder.AppendLine($"  {Assembly.GetEntryAssembly().GetName().Name} <{Messages.Command}> [{Messages.Options}]");
            builder.AppendLine();

            // The name column fits the longest name plus 3, capped at 30, as the parameters in the
            // command help.
            var key = Math.Min(30, commands.Max(c => c.Name.Length) + 3);
            var width = Math.Max(30, (context.UIContext.InputProvider?.WindowWidth ?? 80) - key - 3);

            foreach (var command in commands) {
                builder.AppendItem(command.Name, command.Description, key, width);
            }

            Console.Write(builder.ToString());
        }
    }
}
