using System;
using System.Collections.Generic;
using System.Linq;

namespace Solid.Commands
{
    /// <summary>
    /// Provides extension methods for the <see cref="string"/> class. This class cannot be inherited.
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// Concatenates a collection of strings with seperator, without blank or null values.
        /// </summary>
        /// <param name="value">The string seperator.</param>
        /// <param name="parts">The string collection.</param>
        /// <returns>A concatenated string array.</returns>
        /// <exception cref="ArgumentNullException">value</exception>
        public static string SafeJoin(this string? value, params string[] parts)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Null, empty and whitespace-only parts are skipped, so no doubled separators appear;
            // a null parts array throws from Where.
            return string.Join(value, parts.Where(p => !string.IsNullOrWhiteSpace(p)));
        }

        /// <summary>
        /// Concatenates a collection of strings with seperator, without blank or null values.
        /// </summary>
        /// <param name="value">The string seperator.</param>
        /// <param name="parts">The string collection.</param>
        /// <returns>A concatenated string array.</returns>
        /// <exception cref="ArgumentNullException">value</exception>
        public static string SafeJoin(this string? value, IEnumerable<string> parts)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Same filtering as the array overload; the sequence is enumerated once, by
            // string.Join.
            return string.Join(value, parts.Where(p => !string.IsNullOrWhiteSpace(p)));
        }

        /// <summary>
        /// Truncates the text to a specified maximum length.
        /// </summary>
        /// <param name="o">The string.</param>
        /// <param name="maxLength">The maximum length.</param>
        /// <returns>The truncated string.</returns>
        /// <exception cref="ArgumentOutOfRangeException">maxLength</exception>
        /// <remarks>
        /// Returns a reference to the primary string if it is null or has not enough length.
        /// </remarks>
        public static string? Truncate(this string? o, int maxLength)
        {
            // A zero maxLength is allowed and gives an empty string for any non-null input.
            if (maxLength < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxLength));
            }

            if (o == null)
            {
                return null;
            }

            // The same instance is returned when no cut is needed.
            if (o.Length <= maxLength)
            {
                return o;
            }

            return o!.Substring(0, maxLength);
        }

        /// <summary>
        /// Truncates the string to a specified maximum length and adds an ellipsis if it was truncated.
        /// </summary>
        /// <param name="o">The string to truncate.</param>
        /// <param name="maxLength">The maximum length of the result.</param>
        /// <param name="ellipsis">The ellipsis.</param>
        /// <returns>The truncated string with ellipsis.</returns>
        /// <exception cref="ArgumentOutOfRangeException">maxLength</exception>
        /// <exception cref="ArgumentNullException">ellipsis</exception>
        /// <remarks>
        /// Returns a reference to the primary string if it is null or has not enough length.
        /// </remarks>
        public static string? TruncateEllipsed(this string? o, int maxLength, string ellipsis = " (...)")
        {
            if (maxLength < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxLength));
            }

            if (ellipsis == null)
            {
                throw new ArgumentNullException(nameof(ellipsis));
            }

            if (o == null)
            {
                return null;
            }

            if (o.Length <= maxLength)
            {
                return o;
            }

            // When the limit leaves three characters or fewer for text, the ellipsis is dropped
            // and a plain cut is made. With the default six-character ellipsis, maxLength 9 gives
            // a plain 9-character cut.
            if (maxLength <= ellipsis.Length + 3)
            {
                return o!.Substring(0, maxLength);
            }

            // The result is exactly maxLength long; e.g. maxLength 20 keeps 14 characters plus "
            // (...)".
            return o!.Substring(0, maxLength - ellipsis.Length) + ellipsis;
        }
    }
}
