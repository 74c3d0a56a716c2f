using System;
using System.Collections.Generic;

namespace Solid.Commands
{
    /// <summary>
    /// An implementation of <see cref="IObjectResolver"/> that aggregates multiple resolvers.
    /// </summary>
    public class CompoundObjectResolver : IObjectResolver
    {
        /// <summary>
        /// The order of resolvers is the lookup order: the first one that resolves an object wins.
        /// </summary>
        private readonly List<IObjectResolver> resolvers = new List<IObjectResolver>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CompoundObjectResolver"/> class using the specified resolvers.
        /// </summary>
        /// <param name="resolvers">The resolvers used by the new instance.</param>
        public CompoundObjectResolver(IEnumerable<IObjectResolver> resolvers)
        {
            // A null sequence gives an empty resolver whose lookups always fail.
            if (resolvers != null)
            {
                this.resolvers.AddRange(resolvers);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompoundObjectResolver"/> class using the specified resolvers.
        /// </summary>
        /// <param name="resolvers">The resolvers used by the new instance.</param>
        public CompoundObjectResolver(params IObjectResolver[] resolvers)
        {
            if (resolvers != null)
            {
                this.resolvers.AddRange(resolvers);
            }
        }

        /// <summary>
        /// Resolves an instance object of a reference type by type.
        /// </summary>
        /// <typeparam name="T">Reference type of which an instance must be resolved.</typeparam>
        /// <returns>An instance of reference type <typeparamref name="T"/>.</returns>
        /// <exception cref="CommandProcessingException">Unable to resolve an instance of the requested type.</exception>
        public T Resolve<T>()
        {
            if (TryResolve<T>(out var o))
            {
                return o;
            }

            throw new CommandProcessingException(string.Format(Messages.CannotResolveType, typeof(T).Name));
        }

        /// <summary>
        /// Resolves an instance object of a reference type by type and its lookup key name.
        /// </summary>
        /// <typeparam name="T">Reference type of which an instance must be resolved.</typeparam>
        /// <param name="name">Lookup key of the instance to resolve.</param>
        /// <returns>An instance of reference type <typeparamref name="T"/> resolved by <paramref name="name"/>.</returns>
        /// <exception cref="CommandProcessingException">Unable to resolve an instance of the requested type.</exception>
        public T Resolve<T>(string name)
        {
            if (TryResolve<T>(name, out var o))
            {
                return o;
            }

            throw new CommandProcessingException(string.Format(Messages.CannotResolveTypeByName, typeof(T).Name, name));
        }

        /// <summary>
        /// Resolves an instance object of a reference type by type and its enumeration lookup key.
        /// </summary>
        /// <typeparam name="T">Reference type of which an instance must be resolved.</typeparam>
        /// <typeparam name="TKey">Enumeration name type to use in the lookup.</typeparam>
        /// <param name="key">Enumeration lookup key name.</param>
        /// <returns>An instance of reference type <typeparamref name="T"/> resolved by <paramref name="key"/>.</returns>
        /// <exception cref="CommandProcessingException">Unable to resolve an instance of the requested type.</exception>
        T IObjectResolver.Resolve<T, TKey>(TKey key)
        {
            // Unlike the TryResolve methods, this explicit implementation throws once every
            // resolver has failed.
            foreach (var resolver in this.resolvers)
            {
                if (resolver.TryResolve<T, TKey>(key, out var value))
                {
                    return value;
                }
            }

            // The enum key is formatted by its name in the message, like the string name lookups.
            throw new CommandProcessingException(string.Format(Messages.CannotResolveTypeByName, typeof(T).Name, key));
        }

        /// <summary>
        /// Tries to resolve an instance object of type <typeparamref name="T"/>, returning a value indicating whether resolution succeeded.
        /// </summary>
        /// <typeparam name="T">Reference type of which an instance must be resolved.</typeparam>
        /// <param name="value">Uninitialized variable to store the instance of <typeparamref name="T" /> with, if resolved.</param>
        /// <returns><c>true</c> if an instance object of type <typeparamref name="T"/> is succesfully resolved; otherwise <c>false</c>.</returns>
        public bool TryResolve<T>(out T value)
        {
            foreach (var resolver in this.resolvers)
            {
                // Each inner call may set the out value on failure, so default is assigned after
                // the loop to return a known value.
                if (resolver.TryResolve(out value))
                {
                    return true;
                }
            }

            value = default(T);

            return false;
        }

        /// <summary>
        /// Tries to resolve an instance object of type <typeparamref name="T"/> by its lookup key, returning a value indicating whether resolution succeeded.
        /// </summary>
        /// <typeparam name="T">Reference of which an instance must be resolved.</typeparam>
        /// <param name="name">Lookup key of the instance to resolve.</param>
        /// <param name="value">Uninitialized variable to store the instance of <typeparamref name="T" /> with, if resolved.</param>
        /// <returns><c>true</c> if an instance object of type <typeparamref name="T"/> is succesfully resolved; otherwise <c>false</c>.</returns>
        public bool TryResolve<T>(string name, out T value)
        {
            foreach (var resolver in this.resolvers)
            {
                if (resolver.TryResolve(name, out value))
                {
                    return true;
                }
            }

            value = default(T);

            return false;
        }

        /// <summary>
        /// Tries to resolve an instance object of type <typeparamref name="T"/> by its lookup key of enumeration type, returning a value indicating whether resolution succeeded.
        /// </summary>
        /// <typeparam name="T">Reference of which an instance must be resolved.</typeparam>
        /// <typeparam name="TKey">Enumeration name type to use in the look-up.</typeparam>
        /// <param name="key">Lookup key name to use in lookup.</param>
        /// <param name="value">Uninitialized variable to store the instance of <typeparamref name="T" /> with, if resolved.</param>
        /// <returns><c>true</c> if an instance object of type <typeparamref name="T"/> is succesfully resolved; otherwise <c>false</c>.</returns>
        public bool TryResolve<T, TKey>(TKey key, out T value) where TKey : Enum
        {
            foreach (var resolver in this.resolvers)
            {
                if (resolver.TryResolve<T, TKey>(key, out value))
                {
                    return true;
                }
            }

            value = default(T);

            return false;
        }
    }
}
