using System;
using Solid.Commands.Work;

namespace Solid.Commands.Interactive
{
	/// <summary>
	/// Posix style: --name value, -n value, --name=value, a standing-alone --switch (or one followed by
	/// true or false), --name? for an explanation.
	/// </summary>
	internal sealed class PosixCommandlineParser : CommandlineParser
	{
		public PosixCommandlineParser(Command command, IFormatProvider formatProvider, StringComparison comparisonType)
			: base(command, formatProvider, comparisonType, '=', true, "--", "-")
		{
		}
	}
}
