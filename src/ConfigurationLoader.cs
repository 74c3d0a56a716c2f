using Solid.Commands.Work;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Xml;
using System.Xml.Serialization;

namespace Solid.Commands
{
    /// <summary>
    /// A class that can be used to create instances of <see cref="WorkDefinition"/> from XML configuration.
    /// </summary>
    public static class ConfigurationLoader
    {
        private static readonly object assemblyResolverLock = new object();

        /// <summary>
        /// Loads a <see cref="WorkDefinition"/> from the specified stream, optionally loading the assemblies file names as custom job assemblies.
        /// </summary>
        /// <typeparam name="T">Type of <see cref="WorkDefinition"/> that must be loaded.</typeparam>
        /// <param name="xmlStream">Seekable and readable stream containing valid XML configuration text.</param>
        /// <param name="extensionAssemblyNames">Optional extension assemblies in which used types are defined.</param>
        /// <returns>A instance of <see cref="WorkDefinition"/>, object graph defined by the XML configuration text contained by <paramref name="xmlStream"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="xmlStream"/> cannot be <c>null</c>.</exception>
        /// <exception cref="InvalidOperationException">An error was encountered in the configuration as a result from loading or deserializing.</exception>
        [SecuritySafeCritical]
        public static T Load<T>(Stream xmlStream, params string[] extensionAssemblyNames) where T : class, new()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            var customTypes = new List<Type>(GetTypesFromAssembly(entryAssembly));

            if (extensionAssemblyNames != null && extensionAssemblyNames.Length > 0)
            {
                // Extension assemblies must carry the same public key token as the entry assembly;
                // an unsigned entry assembly gives an empty token, and then only unsigned
                // extensions pass.
                var publicKey = entryAssembly.GetName().GetPublicKeyToken();

                foreach (var extensionName in extensionAssemblyNames)
                {
                    // Assembly.Load throws if the name cannot be found, and that exception reaches
                    // the caller.
                    var assembly = Assembly.Load(extensionName);
                    var assemblyKey = assembly.GetName().GetPublicKeyToken();

                    customTypes.AddRange(GetTypesFromAssembly(assembly, assemblyKey, publicKey));
                }
            }

            return Deserialize<T>(xmlStream, customTypes.ToArray());
        }

        /// <summary>
        /// Loads a <see cref="WorkDefinition"/> from the specified stream, optionally loading the specifies assemblies as custom job assemblies.
        /// </summary>
        /// <typeparam name="T">Type of <see cref="WorkDefinition"/> that must be loaded.</typeparam>
        /// <param name="xmlStream">Seekable and readable stream containing valid XML configuration text.</param>
        /// <param name="extensionAssemblies">Optional extension assemblies in which used types are defined.</param>
        /// <returns>A instance of <see cref="WorkDefinition"/>, object graph defined by the XML configuration text contained by <paramref name="xmlStream"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="xmlStream"/> cannot be <c>null</c>.</exception>
        /// <exception cref="InvalidOperationException">An error was encountered in the configuration as a result from loading or deserializing.</exception>
        [SecuritySafeCritical]
        public static T Load<T>(Stream xmlStream, params Assembly[] extensionAssemblies)
            where T : class, new()
        {
            var customTypes = new List<Type>();

            // Types from explicitly given assemblies replace the entry assembly's types rather
            // than adding to them.
            if (extensionAssemblies != null && extensionAssemblies.Length > 0)
            {
                extensionAssemblies.ForEach(assembly => customTypes.AddRange(GetTypesFromAssembly(assembly)));
            }
            else
            {
                customTypes.AddRange(GetTypesFromAssembly(Assembly.GetEntryAssembly()));
            }

            return Deserialize<T>(xmlStream, customTypes.ToArray());
        }

        private static T Deserialize<T>(Stream xmlStream, Type[] customTypes)
            where T : class, new()
        {
            // DTDs are ignored rather than processed, so the configuration cannot declare
            // entities.
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore
            };

            using (var reader = XmlReader.Create(xmlStream, settings))
            {
                // The lock keeps the handler attached only while one serializer is built, so
                // concurrent loads do not add or remove each other's handler.
                lock (assemblyResolverLock)
                {
                    // While the serializer is built, assembly lookups are answered by assemblies
                    // that are already loaded.
                    AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;

                    XmlSerializer xmlSerializer;
                    try
                    {
                        xmlSerializer = new XmlSerializer(typeof(T), null, customTypes, null, CommandProcessor.Namespace);
                    }
                    finally
                    {
                        AppDomain.CurrentDomain.AssemblyResolve -= ResolveAssembly;
                    }

                    return (T)xmlSerializer.Deserialize(reader);
                }
            }
        }

        private static IEnumerable<Type> GetTypesFromAssembly(Assembly assembly, byte[] assemblyKey = null, byte[] publicKey = null)
        {
            if (assemblyKey != null && publicKey != null)
            {
                // SequenceEqual already compares lengths; the explicit length test just fails
                // fast.
                if (assemblyKey.Length != publicKey.Length || !assemblyKey.SequenceEqual(publicKey))
                {
                    throw new CommandProcessingException(string.Format(Messages.RefusedToLoadAssembly, assembly.FullName));
                }
            }

            var baseType = typeof(NamedObject);
            var inArgumentType = typeof(InArgument);
            var passedArgumentType = typeof(PassedArgument);
            var commandParameterType = typeof(CommandParameter);

            // Only concrete public non-generic classes deriving from the configuration base types
            // are offered to the serializer as known types.
            return assembly.GetTypes().Where(t => t.IsClass && t.IsPublic && !t.IsAbstract && !t.IsGenericTypeDefinition
                                               && (t.IsSubclassOf(baseType) || t.IsSubclassOf(inArgumentType) || t.IsSubclassOf(passedArgumentType) || t.IsSubclassOf(commandParameterType)));
        }

        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            var appDomain = (AppDomain)sender;

            foreach (var assembly in appDomain.GetAssemblies())
            {
                // Only exact full-name matches are returned; a null result lets the runtime report
                // the load failure.
                if (assembly.FullName == args.Name)
                {
                    return assembly;
                }
            }

            return null;
        }
    }
}
