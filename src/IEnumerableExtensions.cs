using System;
using System.Collections.Generic;

namespace Solid.Commands
{
    /// <summary>
    /// Contains extension methods for enumerable objects.
    /// </summary>
    internal static class IEnumerableExtensions
    {
        /// <summary>
        /// Performs the action on each item in the enumerable instance.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="action"></param>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));

            // A null collection throws NullReferenceException when enumerated, not
            // ArgumentNullException.
            foreach (T item in collection) action(item);
        }
    }
}
