namespace Solid.Commands.Work
{
    /// <summary>
    /// Builds the dependencies of a task that runs another command.
    /// </summary>
    public class JobExecutionTaskBuilder : TaskBuilder<JobExecutionTask>
    {
        internal JobExecutionTaskBuilder(JobExecutionTask task, Command command) : base(task, command) {
        }
    }
}
