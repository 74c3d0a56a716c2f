using System;
using Solid.Commands.Work;

namespace Solid.Commands.Interactive
{
	/// <summary>
	/// Portable style: -name=value, -n=value, a standing-alone -switch, -name? for an explanation.
	/// </summary>
	internal sealed class PortableCommandlineParser : CommandlineParser
	{
		public PortableCommandlineParser(Command command, IFormatProvider formatProvider, StringComparison comparisonType)
			: base(command, formatProvider, comparisonType, '=', false, "-")
		{
		}
	}
}
