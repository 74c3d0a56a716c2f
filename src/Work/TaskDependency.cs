/*
 * Names a task that another task waits for and the status it must reach, written as two XML
 * attributes. The required status defaults to Completed.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    [DebuggerDisplay("TaskName = {TaskName}, RequiredStatus = {RequiredStatus}")]
    public sealed class TaskDependency
    {
        [XmlAttribute("requiredStatus")]
        public ProcessingStatus RequiredStatus { get; set; } = ProcessingStatus.Completed;

        public TaskDependency() {
        }

        public TaskDependency(string taskName, ProcessingStatus requiredStatus = ProcessingStatus.Completed) {
            TaskName = taskName;
            RequiredStatus = requiredStatus;
        }

        private string taskName;

        [XmlAttribute("taskName")]
        public string TaskName {
            get => taskName;
            // Blank names become null and other names are trimmed.
            set => taskName = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }
    }
}
