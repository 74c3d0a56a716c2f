/*
 * Gives a running task its cancellation token, logger, user interface and named values, on top of
 * object resolution.
 */
using Solid.Commands.Diagnostics;
using Solid.Commands.Interactive;
using System.Threading;

namespace Solid.Commands
{
	public interface ITaskExecutionContext : IObjectResolver
	{
		T GetValue<T>(string name);

		CancellationToken CancellationToken { get; }

		ILogger Log { get; }

		IUserInterfaceContext UIContext { get; }
	}
}
