using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Solid.Commands.Work;

namespace Solid.Commands.Interactive
{
	/// <summary>
	/// Turns the text after the command word(s) into passed arguments; the styles differ only in
	/// their prefixes, the name/value separator and whether a value may follow as the next token.
	/// </summary>
	internal abstract class CommandlineParser
	{
		#region fields

		private readonly Command command;
		private readonly IFormatProvider formatProvider;
		private readonly StringComparison comparisonType;
		private readonly char separator;
		private readonly bool valueMayFollow;
		private readonly string[] prefixes;

		#endregion fields

		#region constructors

		/// <summary>
		/// Prefixes are tried in the given order, so a longer prefix must come before a shorter one
		/// that it starts with ("--" before "-").
		/// </summary>
		protected CommandlineParser(Command command, IFormatProvider formatProvider, StringComparison comparisonType, char separator, bool valueMayFollow, params string[] prefixes)
		{
			this.command = command;
			this.formatProvider = formatProvider;
			this.comparisonType = comparisonType;
			this.separator = separator;
			this.valueMayFollow = valueMayFollow;
			this.prefixes = prefixes;
		}

		#endregion constructors

		#region methods

		/// <summary>
		/// Parses eagerly, so the first malformed argument throws before anything is returned.
		/// </summary>
		public IEnumerable<PassedArgument> Parse(string arguments)
		{
			var tokens = Tokenize(arguments);
			var result = new List<PassedArgument>();
			var positionals = command.Parameters.Where(p => p.IsPositional).ToList();
			var used = new HashSet<CommandParameter>(ReferenceEqualityComparer.Instance);

			for (var i = 0; i < tokens.Count; i++)
			{
				var token = tokens[i];

				// A token without an option prefix fills the next positional parameter that was
				// not given by name yet.
				if (!TrySplitOption(token, out var name, out var value))
				{
					var positional = positionals.FirstOrDefault(p => !used.Contains(p))
						?? throw new CommandlineArgumentException(string.Format(Messages.ArgumentNotSupported, token));
					used.Add(positional);
					result.Add(CreateArgument(positional, token));
					continue;
				}

				var isExplanationRequest = name.EndsWith("?", StringComparison.Ordinal);
				if (isExplanationRequest)
				{
					name = name.Substring(0, name.Length - 1);
				}

				var parameter = FindParameter(name)
					?? throw new CommandlineArgumentException(string.Format(Messages.ArgumentNotSupported, name));

				// A parameter may be given once, by its name or its alias.
				if (!used.Add(parameter))
				{
					throw new CommandlineArgumentException(string.Format(Messages.UniqueArgumentNameRequired, name));
				}

				if (isExplanationRequest)
				{
					result.Add(parameter.CreateExplanationArgument());
					continue;
				}

				// Only in Posix style may the value stand in the next token; a boolean takes it only
				// when it reads as true or false, otherwise it is left for the next argument.
				if (value == null && valueMayFollow && i + 1 < tokens.Count)
				{
					if (parameter.Type != ParameterType.BooleanParameter)
					{
						value = tokens[++i];
					}
					else if (bool.TryParse(tokens[i + 1], out var flag))
					{
						value = flag ? "true" : "false";
						i++;
					}
				}

				result.Add(CreateArgument(parameter, value));
			}

			return result;
		}

		/// <summary>
		/// A null value means the name stood alone, which only a boolean accepts (as true); an
		/// empty value, as in "-name=" or "", is missing for every kind of parameter.
		/// </summary>
		private PassedArgument CreateArgument(CommandParameter parameter, string value)
		{
			if (value == null ? parameter.Type != ParameterType.BooleanParameter : value.Length == 0)
			{
				throw new CommandlineArgumentException(string.Format(Messages.ParameterValueMissing, parameter.Name));
			}

			return parameter.CreateArgument(value, formatProvider);
		}

		private CommandParameter FindParameter(string name)
		{
			return command.Parameters.Concat(CommandParameter.GenericParameters)
				.FirstOrDefault(p => string.Equals(p.Name, name, comparisonType) || string.Equals(p.AliasName, name, comparisonType));
		}

		/// <summary>
		/// A token is an option only when a letter follows its prefix, so "-5" or "--" stay plain
		/// tokens; the value is whatever follows the first separator, or null without one.
		/// </summary>
		private bool TrySplitOption(string token, out string name, out string value)
		{
			foreach (var prefix in prefixes)
			{
				if (token.Length > prefix.Length && token.StartsWith(prefix, StringComparison.Ordinal))
				{
					if (!char.IsLetter(token[prefix.Length]))
					{
						break;
					}

					var body = token.Substring(prefix.Length);
					var at = body.IndexOf(separator);
					name = at < 0 ? body : body.Substring(0, at);
					value = at < 0 ? null : body.Substring(at + 1);
					return true;
				}
			}

			name = null;
			value = null;
			return false;
		}

		/// <summary>
		/// Splits on whitespace outside double quotes; the quotes themselves are dropped, so
		/// -name="a b" and "-name=a b" both give the token -name=a b, and "" gives an empty token.
		/// An unclosed quote runs to the end of the text.
		/// </summary>
		private static List<string> Tokenize(string text)
		{
			var tokens = new List<string>();
			var current = new StringBuilder();
			var inQuotes = false;
			var inToken = false;

			foreach (var c in text ?? string.Empty)
			{
				if (c == '"')
				{
					inQuotes = !inQuotes;
					inToken = true;
				}
				else if (!inQuotes && char.IsWhiteSpace(c))
				{
					if (inToken)
					{
						tokens.Add(current.ToString());
						current.Clear();
						inToken = false;
					}
				}
				else
				{
					current.Append(c);
					inToken = true;
				}
			}

			if (inToken)
			{
				tokens.Add(current.ToString());
			}

			return tokens;
		}

		#endregion methods
	}
}
