using System;
using System.Linq;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// Base of every named element of a work definition; two objects with the same name (ordinal)
    /// are equal, so sets of commands or tasks find duplicates by name.
    /// </summary>
    public abstract class NamedObject
    {
        private string name;

        protected NamedObject()
        {
        }

        protected NamedObject(string name)
        {
            Name = name;
        }

        protected NamedObject(string name, string description)
            : this(name)
        {
            Description = description;
        }

        /// <summary>
        /// Gets or sets the name; a blank name is stored as null, any other is trimmed.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get => name;
            set => name = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        [XmlAttribute("description")]
        public string Description { get; set; }

        /// <summary>
        /// A proper name is a letter followed by letters or digits; a single letter is proper.
        /// </summary>
        public static bool IsProperName(string name)
        {
            return !string.IsNullOrEmpty(name) && char.IsLetter(name[0]) && name.All(char.IsLetterOrDigit);
        }

        public override bool Equals(object obj)
        {
            return obj is NamedObject other && string.Equals(Name, other.Name, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : StringComparer.Ordinal.GetHashCode(Name);
        }
    }
}
