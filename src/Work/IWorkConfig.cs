/*
 * Supplies the work definition path and the names of extension assemblies.
 */
using System.Collections.Generic;

namespace Solid.Commands.Work
{
	public interface IWorkConfig
	{
		string WorkDefinitionPath { get; }

		IEnumerable<string> GetExtensionAssemblyNames();
	}
}
