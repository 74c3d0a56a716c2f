/*
 * XML-serialisable list of commands, each written as a Job element, with lookup, help
 * registration, validation and loading. Validate checks each command's name and uniqueness before
 * handing the command to its own validation. Load strips a leading XML declaration and passes the
 * rest to ConfigurationLoader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Solid.Commands.Validation;

namespace Solid.Commands.Work
{
    public class WorkDefinition
    {

        /// <summary>
        /// Not serialised, so a loaded definition has no help command until AddHelp sets one.
        /// </summary>
        [XmlIgnore]
        internal Command HelpCommand { get; set; }
        
        [XmlElement(ElementName = "Job")]
        public List<Command> Commands { get; } = new List<Command>();

        public Command FindCommand(string name, bool isCaseSensitive) {
            if (string.IsNullOrWhiteSpace(name)) {
                throw new ArgumentException(Messages.NameIsRequired, nameof(name));
            }

            // Uses an invariant-culture comparison that can optionally ignore case, and a command
            // with a null name never matches.
            var comparison = isCaseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;

            return Commands.FirstOrDefault(c => c.Name != null && c.Name.Equals(name, comparison));
        }

        public void AddHelp(string name, string description) {
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentException(Messages.JobNameNotSpecified, nameof(name));
            }

            if (!NamedObject.IsProperName(name)) {
                throw new ArgumentException(string.Format(Messages.InvalidName,name), nameof(name));
            }

            var command = new Command(name) {
                Description = description
            };

            // The help task receives a delegate that returns this same definition instead of a
            // copy.
            command.Tasks.Add(new HelpDisplayTask(name, () => this));

            // Contains uses Command's equality, so a clash is found before the new command is
            // added.
            if(Commands.Contains(command)) {
                throw new ArgumentException(string.Format(Messages.CommandExists, name));
            }

            Commands.Add(command);

            HelpCommand = command;
        }

        public IValidationResult Validate(ITaskExecutionContext context) {

            if (context == null) {
                throw new ArgumentNullException(nameof(context));
            }

            var log = new ValidationLog();

            // An empty definition gives this single error and nothing else.
            if (Commands.Count == 0) {
                log.AddError(Messages.NoJobsFound);
                return log;
            }

            var commands = new HashSet<Command>();

            var counter = 0;

            foreach (var cmd in Commands) {
                // The counter is 1-based and labels the errors, because a bad name cannot identify
                // the job. For example, the third command is "Job #3".
                counter++;

                if (cmd.Name == null) {
                    log.AddError(string.Join(" ", Messages.JobNameNotSpecified, Messages.ContentValidationSkipped),
                        $"Job #{counter}");
                } else if (!NamedObject.IsProperName(cmd.Name)) {
                    log.AddError(string.Join(" ", string.Format(Messages.InvalidName, cmd.Name), Messages.ContentValidationSkipped),
                        $"Job #{counter}");
                } else if (!commands.Add(cmd)) {
                    log.AddError(string.Join(" ", string.Format(Messages.UniqueJobNameRequired, cmd.Name),
                        Messages.ContentValidationSkipped), $"Job #{counter}");
                } else {
                    log.Add(cmd.Validate(context),"Job \"" + cmd.Name + "\"");
                }
            }
            return log;
        }

        public static WorkDefinition Load(string workDefinitionXml, params Assembly[] taskTypeAssemblies)
        {
            if (string.IsNullOrEmpty(workDefinitionXml)) {
                throw new ArgumentException(Messages.StringCannotBeNullOrEmpty, nameof(workDefinitionXml));
            }

            // Cuts a leading declaration up to its first '>', so "<?xml version=\"1.0\"?><a/>"
            // leaves "<a/>". The remaining text is encoded as UTF-8, so no declared encoding has
            // to match the bytes.
            var startIndex = workDefinitionXml.StartsWith("<?xml ", StringComparison.InvariantCulture)
                ? workDefinitionXml.IndexOf('>') + 1
                : 0;
            using (var mem = new MemoryStream(Encoding.UTF8.GetBytes(workDefinitionXml.Substring(startIndex)))) {
                return ConfigurationLoader.Load<WorkDefinition>(mem, taskTypeAssemblies);
            }
        }
    }
}
