/*
 * Declares an internal contract exposing one Type through SubType.
 */
using System;

namespace Solid.Commands.Work
{
	internal interface ISubType
	{
		Type SubType { get; }
	}
}
