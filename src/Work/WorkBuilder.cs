/*
 * Collects commands in a set and produces a WorkDefinition from them. Commands come from a
 * provider, an existing definition, single or bulk additions, or are created here from a name or a
 * verb and subject, with a CommandBuilder returned for further setup. Duplicates are rejected
 * through the set's equality for Command. An optional help command gets a task that is handed
 * GetWorkDefinition as a delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solid.Commands.Validation;

namespace Solid.Commands.Work {
    public class WorkBuilder : IWorkProvider {
     private Command helpCommand;
        /// <summary>
        /// Because this is a HashSet, the code guarantees no order for the commands that
        /// GetWorkDefinition lists.
        /// </summary>
        private readonly HashSet<Command> commands = new HashSet<Command>();

        public WorkBuilder() {
        }

        public WorkBuilder(IWorkProvider workProvider) {
            if (workProvider == null) {
                throw new System.ArgumentNullException(nameof(workProvider));
            }

            AddWork(workProvider.GetWorkDefinition());
        }

        public WorkBuilder(WorkDefinition workDefinition) {
         
            if (workDefinition == null) {
                throw new System.ArgumentNullException(nameof(workDefinition));
            }

            AddWork(workDefinition);
        }

        public CommandBuilder AddCommand(string name, string description = null)
        {
            AssertIsProperWord(name, nameof(name));

            var cmd = new Command(name) { Description = description };

            // HashSet.Add returns false when an equal command already exists, and that is turned
            // into an exception. The CommandBuilder also receives the whole set.
            if (!commands.Add(cmd))
            {
                throw new ArgumentException(string.Format(Messages.CommandExists, name));
            }
            return new CommandBuilder(cmd, commands);
        }

        /// <summary>
        /// Adds a work item.
        /// </summary>
        /// <param name="name">Name of command for the work item.</param>
        /// <param name="description">Optional description of how it is used.</param>
        /// <param name="build"> A delegate to build additional items for this work item.</param>
        public WorkBuilder AddCommand(string name, string description, Action<CommandBuilder> build) {
            // Runs the callback immediately on the new command's builder, then returns this
            // builder for chaining.
            build(AddCommand(name, description));
            return this;
        }

        public CommandBuilder AddVerbAndSubject(string verb, string subject, string description = null)
        {
            AssertIsProperWord(verb, nameof(verb));
            AssertIsProperWord(subject, nameof(subject));

            var command = new Command(verb,subject) { Description = description };

            if (!commands.Add(command)) {
                throw new ArgumentException(string.Format(Messages.CommandExists, string.Join(" ", verb, subject)));
            }
            return new CommandBuilder(command, commands);
        }

        private static void AssertIsProperWord(string word,string propertyName) {
            // Null and empty names fail with one message. Any other name, including whitespace, is
            // checked by IsProperName.
            if (string.IsNullOrEmpty(word)) {
                throw new ArgumentException(Messages.StringCannotBeNullOrEmpty,propertyName);
            }

            if (!NamedObject.IsProperName(word)) {
                throw new ArgumentException(string.Format(Messages.InvalidName,word),propertyName);
            }
        }

        public WorkBuilder AddHelpCommand(string name, string description) {
            var commandBuilder = AddCommand(name, description);
            helpCommand = commandBuilder.Command;
            // Passes GetWorkDefinition as a delegate without calling it, so the definition is
            // built only when the task invokes it.
            helpCommand.Tasks.Add(new HelpDisplayTask(name, GetWorkDefinition));

            return this;
        }

        public WorkBuilder AddWork(WorkDefinition work) {
            if (work == null) {
                throw new ArgumentNullException(nameof(work));
            }

            // A definition without a help command keeps any help command already set.
            if (work.HelpCommand != null) {
                helpCommand = work.HelpCommand;
            }

            return AddWork(work.Commands);
        }

        public WorkBuilder AddWork(Command command) {
            if (command == null) {
                throw new ArgumentNullException(nameof(command));
            }

            if (! commands.Add(command)) {
                throw new ArgumentException(string.Format(Messages.CommandExists, command.Name));
            }

            return this;
        }

        public WorkBuilder AddWork(IEnumerable<Command> commands) {
            if (commands == null) {
                throw new ArgumentNullException(nameof(commands));
            }

            // Gathers all clashes with existing commands before adding anything, so a conflicting
            // batch leaves the set unchanged. Equal commands within the batch itself collapse into
            // one entry when added.
            var duplicateNames = commands.Where(c => this.commands.Contains(c)).Select(c => c.Name).ToArray();

            if (duplicateNames.Length > 0) {
                throw new InvalidOperationException(string.Join(" ", Messages.DuplicateJobNamesFound, string.Join(", ", duplicateNames)));
            }
            commands.ForEach(c => this.commands.Add(c));
            return this;
        }

        public WorkDefinition GetWorkDefinition() {
           
            var work = new WorkDefinition() {
                HelpCommand = helpCommand
            };

            commands.ForEach(c => work.Commands.Add(c));

            return work;
        }

        public bool TryGetWorkDefinition(IValidationLogger messageLog, out WorkDefinition workDefinition) {
            // Always returns true, and the log is not used.
            workDefinition = GetWorkDefinition();

            return true;
        }
    }
}
