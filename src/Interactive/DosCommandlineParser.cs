using System;
using Solid.Commands.Work;

namespace Solid.Commands.Interactive
{
	/// <summary>
	/// Dos style: /name:value, /n:value, a standing-alone /switch, /name? for an explanation.
	/// </summary>
	internal sealed class DosCommandlineParser : CommandlineParser
	{
		public DosCommandlineParser(Command command, IFormatProvider formatProvider, StringComparison comparisonType)
			: base(command, formatProvider, comparisonType, ':', false, "/")
		{
		}
	}
}
