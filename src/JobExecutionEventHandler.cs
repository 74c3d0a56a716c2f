/*
 * Declares the handler signature for job events carrying task activation data.
 */
using Solid.Commands.Work;

namespace Solid.Commands
{
	internal delegate void JobExecutionEventHandler(object sender, TaskActivationEventArgs eventArgs);
}
