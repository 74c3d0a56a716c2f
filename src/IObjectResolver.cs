/*
 * Declares lookup of objects by type alone, by name or by enum key, each also in a Try form that
 * reports success through its return value.
 */
using System;

namespace Solid.Commands
{
	public interface IObjectResolver
	{
		T Resolve<T>();

		T Resolve<T>(string name);

		T Resolve<T, TKey>(TKey key) where TKey : Enum;

		bool TryResolve<T>(out T value);

		bool TryResolve<T>(string name, out T value);

		bool TryResolve<T, TKey>(TKey key, out T value) where TKey : Enum;
	}
}
