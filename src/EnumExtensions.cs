using System;
using System.ComponentModel;

namespace Solid.Commands
{
    /// <summary>
    /// Contains extension methods for enums.
    /// </summary>
    internal static class EnumExtensions
    {
        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToDisplayString(this Enum value)
        {
            // The value's ToString() must name a single declared field. Combined flags or
            // undefined values make GetField return null, which then throws.
            var attributes = (DescriptionAttribute[])value.GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false);
            // The first Description attribute is used when one exists; otherwise the enum name is
            // returned.
            return (attributes.Length > 0) ? attributes[0].Description : value.ToString();
        }

        /// <summary>
        /// Determines if the value has any flag of a value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static bool HasAnyFlag(this Enum value, Enum flags) => (value != null) && (
            Convert.ToInt32(value) & Convert.ToInt32(flags)) != 0;

        /// <summary>
        /// Determines if the value has any of the flags defined.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool HasAnyFlag(this Enum value) => (value != null) && (Convert.ToInt32(value) != 0);

        /// <summary>
        /// Determines if the values has flags.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static bool HasAllFlags(this Enum value, Enum flags)
        {
            if (value == null) return false;
            // When flags is 0 the result is always true, because any value contains no bits.
            var flagValue = Convert.ToInt32(flags); // test the existence of all flags (can be combined)
            return (Convert.ToInt32(value) & flagValue) == flagValue;
        }
    }
}
