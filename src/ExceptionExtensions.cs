using System;
using System.Linq;
using System.Text;
using System.Xml.Schema;

namespace Solid.Commands
{
    /// <summary>
    /// Provides conversion for exceptions into strings.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Extracts exception details into a string.
        /// </summary>
        /// <param name="value">The exception to convert into a string.</param>
        /// <returns>The message containing exception details.</returns>
        /// <exception cref="ArgumentNullException">an null value is passed (this is not allowed).</exception>
        public static string ToLogString(this Exception value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            var builder = new StringBuilder(1024);
            WriteException(value, 0, builder);
            return builder.ToString();
        }

        /// <summary>
        /// Nested single aggregates are unwrapped first, so a chain such as Aggregate(Aggregate(x))
        /// is reported as x alone. Unlike the Exception overload, a null value here throws
        /// NullReferenceException.
        /// </summary>
        public static string ToLogString(this AggregateException value)
        {
            var builder = new StringBuilder(1024);
            while (value.InnerExceptions.Count == 1 && value.InnerException is AggregateException agg)
            {
                value = agg;
            }
            if (value.InnerExceptions.Count == 1)
            {
                WriteException(value.InnerException, 0, builder);
            }
            else
            {
                WriteException(value, 0, builder);
            }
            return builder.ToString();
        }

        static void WriteException(Exception exc, int level, StringBuilder builder)
        {
            if (level > 0)
            {
                builder.Append($"[{level}] {Messages.InnerException} ");
            }

            builder.Append(Messages.ExceptionMessage); builder.Append(": "); builder.AppendLine(exc.Message.Trim());
            builder.Append(Messages.ExceptionType); builder.Append(": ");

            var exceptionType = exc.GetType();

            // Generic exception types are shown by their own name plus argument names, for
            // example Failure<Int32>, instead of the long FullName.
            var name = exceptionType.IsGenericType ?
                exceptionType.Name.Split('`')[0] + "<" + string.Join(", ", exceptionType.GetGenericArguments().Select(ga => ga.Name)) + ">" :
                exceptionType.FullName;

            builder.AppendLine(name);

            if (exc.Source != null)
            {
                builder.Append(Messages.ExceptionSource); builder.Append(": "); builder.AppendLine(exc.Source);
            }

            if (exc is ArgumentException arg)
            {
                if (arg.ParamName != null)
                {
                    // A hard-coded "\r\n" is used here, whereas AppendLine uses
                    // Environment.NewLine.
                    builder.AppendFormat("- {0}: {1}\r\n", Messages.ParameterName, arg.ParamName);
                }

                if (arg is ArgumentOutOfRangeException actual && actual.ActualValue != null)
                {
                    builder.AppendFormat("- {0}: {1}\r\n", Messages.ActualValue, actual.ActualValue);
                }
            }
            else if (exc is XmlSchemaValidationException schemaException)
            {
                builder.AppendFormat("- {0}: {1}\r\n", Messages.LineNumber, schemaException.LineNumber);
                builder.AppendFormat("- {0}: {1}\r\n", Messages.ColumnNumber, schemaException.LinePosition);

                if (schemaException.SourceUri != null)
                {
                    builder.AppendFormat("- {0}: {1}\r\n", Messages.SchemaUri, schemaException.SourceUri);
                }
                if (schemaException.SourceObject != null)
                {
                    builder.AppendFormat("- {0}: {1}\r\n", Messages.SourceObject, schemaException.SourceObject.ToString());
                }
            }
            else if (exc is AggregateException ae)
            {
                // The stacktrace is normally unusable as it's of the last executed task, not the aggregate itself.
                // When multiple targets are processed, including index provides clarity.
                builder.AppendLine(exc.StackTrace);
                // Inner exceptions are numbered one after another starting from the current level.
                // With level 0 and three inners they are labelled [1], [2] and [3].
                int i = level;
                builder.AppendLine();
                foreach (var ex in ae.InnerExceptions)
                {
                    ++i;
                    WriteException(ex, i, builder);
                }
                // InnerException of an aggregate is its first inner exception, which the loop has
                // already written.
                return; // otherwise it will do it again.
            }

            builder.AppendLine(exc.StackTrace);

            if (exc.InnerException != null)
            {
                WriteException(exc.InnerException, level + 1, builder);
            }
        }


    }
}
