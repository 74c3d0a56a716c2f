using System;

namespace Solid.Commands
{
    /// <summary>
    /// Object resolver that resolves nothing (returns default object).
    /// </summary>
    internal class VoidObjectResolver : IObjectResolver
    {
        #region IObjectResolver Members

        /// <summary>
        /// Resolves the specified type (returns default object).
        /// </summary>
        /// <typeparam name="T">The type of dependency to resolve.</typeparam>
        /// <returns>Returns default object.</returns>
        public T? Resolve<T>()
        {
            // For value types this is the zero value, not null, so callers cannot tell "not
            // resolved" from a real zero.
            return default(T);
        }

        /// <summary>
        /// Resolves the specified type (returns default object).
        /// </summary>
        /// <typeparam name="T">The type of dependency to resolve.</typeparam>
        /// <param name="name">The instance name.</param>
        /// <returns>
        /// Returns default object.
        /// </returns>
        public T? Resolve<T>(string name)
        {
            // The name is checked even though nothing is resolved, so an empty name fails the same
            // way here as with a resolver that does resolve.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException(Messages.StringCannotBeNullOrEmpty);
            }

            return default(T);
        }

        /// <summary>
        /// Resolves the specified type (returns default object).
        /// </summary>
        /// <typeparam name="T">The type of dependency to resolve.</typeparam>
        /// <typeparam name="TKey">The type of the instance key.</typeparam>
        /// <param name="key">The instance key.</param>
        /// <returns>
        /// Returns default object.
        /// </returns>
        public T? Resolve<T, TKey>(TKey key) where TKey : Enum
        {
            // The key is ignored.
            return default(T);
        }

        /// <summary>
        /// Always returns <c>false</c>.
        /// </summary>
        public bool TryResolve<T>(out T? value)
        {
            value = default(T);
            // False tells callers to fall back; value holds default(T), which is not null for
            // value types.
            return false;
        }

        /// <summary>
        /// Always returns <c>false</c>.
        /// </summary>
        public bool TryResolve<T>(string name, out T? value)
        {
            value = default;
            return false;
        }

        /// <summary>
        /// Always returns <c>false</c>.
        /// </summary>
        public bool TryResolve<T, TKey>(TKey key, out T? value)
            where TKey : Enum
        {
            value = default(T);
            return false;
        }

        #endregion

        /// <summary>
        /// Gets the static instance of void object resolver, <see cref="VoidObjectResolver"/>.
        /// </summary>
        /// <value>The instance.</value>
        public static IObjectResolver Instance
        {
            // One shared instance; the class holds no state, so sharing it between runs has no
            // effect.
            get;
        } = new VoidObjectResolver();
    }
}
