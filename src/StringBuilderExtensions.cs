using System;
using System.Collections.Generic;
using System.Text;

namespace Solid.Commands
{
    /// <summary>
    /// Provides extension methods for the <see cref="StringBuilder"/> class. This class cannot be inherited.
    /// </summary>
    internal static class StringBuilderExtensions
    {
        /// <summary>
        /// Only spaces are trimmed from wrapped lines.
        /// </summary>
        private static readonly char[] whitespace = new[] { ' ' };
        private static readonly char[] wordWrapTokens = new[] { ' ', ',', '.', '?', '!', ':', ';', '-', '/', '|', '\n', '\r', '\t' };

        /// <summary>
        /// Appends a two column format. The first column is written to the left, the second to the right after a specified margin.
        /// </summary>
        /// <param name="builder">The written string builder.</param>
        /// <param name="subject">The left column content.</param>
        /// <param name="description">The right column content.</param>
        /// <param name="margin">Right column margin.</param>
        /// <param name="width">Clipping width.</param>
        public static void AppendItem(this StringBuilder builder, string subject, string description, int margin, int width)
        {
            builder.Append("  "); // indent

            // The subject shares the row with the description only when it is shorter than margin,
            // so a space still parts them; otherwise it takes its own line and the description
            // starts on the next one.
            bool fits = subject.Length < margin;
            if (fits)
            {
                builder.Append(subject.PadRight(margin));
            }
            else
            {
                builder.AppendLine(subject);
            }

            // The description column starts after the two-space indent plus margin, and hangs only
            // when the subject already filled the row up to that point.
            AppendColumn(builder, description, margin + 2, width, fits);
        }

        /// <summary>
        /// Appends the text with wrapping, parameterizable left margin and right exit point.
        /// </summary>
        /// <param name="builder">The written string builder.</param>
        /// <param name="text">The source text.</param>
        /// <param name="margin">Left margin.</param>
        /// <param name="width">Clipping width.</param>
        /// <param name="hanging">If set to <c>true</c> the first line will not be indented.</param>
        public static void AppendColumn(this StringBuilder builder, string? text, int margin, int width, bool hanging = false)
        {
            // Null or blank text still ends the row, so a hanging item never leaves the line open.
            if (string.IsNullOrWhiteSpace(text))
            {
                builder.AppendLine();
                return;
            }

            foreach (var line in WordWrap(text!, width))
            {
                if (!hanging)
                {
                    builder.Append(string.Empty.PadLeft(margin));
                }
                else
                {
                    hanging = false;
                }

                builder.AppendLine(line);
            } // foreach
        } // AppendColumn

        #region Private Impl

        private static List<string> WordWrap(string text, int maxLineLength)
        {
            List<string> list = new List<string>();
            int currentIndex;
            int lastWrap = 0;

            do
            {
                // Breaks after the last wrap token at or before lastWrap + maxLineLength, so the
                // token stays at the end of the line; the tail is taken whole once it fits.
                currentIndex = (lastWrap + maxLineLength > text.Length) ?
                    text.Length :
                    (text.LastIndexOfAny(wordWrapTokens, Math.Min(text.Length - 1, lastWrap + maxLineLength)) + 1);

                // No wrap token in range (or maxLineLength of zero or less): cut hard at
                // maxLineLength, clamped to the text length.
                if (currentIndex <= lastWrap)
                {
                    currentIndex = Math.Min(lastWrap + maxLineLength, text.Length);
                }

                // Only spaces are trimmed, so a newline or tab kept as a break token stays in the
                // line.
                list.Add(text.Substring(lastWrap, currentIndex - lastWrap).Trim(whitespace));

                lastWrap = currentIndex;
            }
            while (currentIndex < text.Length);

            return list;
        }

        #endregion
    } // StringBuilderExtensions
}
