using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Solid.Commands
{
    using Work;

    /// <summary>
    /// Represents task invocation configuration for work scheduler. 
    /// </summary>
    public class SchedulerConfig : IWorkConfig
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SchedulerConfig"/> class.
        /// </summary>
        /// <remarks>This constructor is for internal purposes only.</remarks>
        public SchedulerConfig()
        {
        }

        /// <summary>
        /// Gets or sets the path to a task definition XML file. 
        /// </summary>
        /// <value>The path to a task definition XML file.</value>
        [XmlElement("WorkDefinitionPath")]
        public string? WorkDefinitionPath
        {
            get;
            set;
        }

        [XmlElement("ExtensionAssemblyNames")]
        public string? AssemblyNames
        {
            get;
            set;
        }

        /// <summary>
        /// Returns an empty sequence for null or blank input; otherwise splits on comma, semicolon
        /// or pipe and trims each name. Duplicates are kept.
        /// </summary>
        public IEnumerable<string> GetExtensionAssemblyNames()
        {
            if (string.IsNullOrWhiteSpace(AssemblyNames))
            {
                return Enumerable.Empty<string>();
            }

            // Empty entries are dropped before trimming, so "a, ,b" yields "a", "", "b".
            return AssemblyNames!
                .Trim()
                .Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => name.Trim());
        }
    }
}
