using System;
using System.Text;
using System.Threading;

namespace Solid.Commands.Interactive
{
	/// <summary>
	/// Asks on the console: key by key on a terminal, line by line when input is redirected.
	/// </summary>
	internal sealed class ConsoleInputProvider : IUserInputProvider
	{
		#region constructors

		public ConsoleInputProvider(IFormatProvider formatProvider, ConsoleKey yesKey, ConsoleKey noKey, ConsoleKey cancelKey, char mask)
		{
			this.formatProvider = formatProvider;
			this.yesKey = yesKey;
			this.noKey = noKey;
			this.cancelKey = cancelKey;
			this.mask = mask;
		}

		#endregion constructors

		#region fields

		private readonly IFormatProvider formatProvider;
		private readonly ConsoleKey yesKey;
		private readonly ConsoleKey noKey;
		private readonly ConsoleKey cancelKey;
		private readonly char mask;
		/// <summary>
		/// Held while asking; cancellation polling from another thread then gives false and leaves
		/// the answer's keys unread.
		/// </summary>
		private readonly object consoleLock = new object();

		#endregion fields

		#region properties

		/// <summary>
		/// The console width, or 80 when output is redirected or the width can't be read.
		/// </summary>
		public int WindowWidth
		{
			get
			{
				try
				{
					return !Console.IsOutputRedirected && Console.WindowWidth > 0 ? Console.WindowWidth : 80;
				}
				catch (Exception)
				{
					return 80;
				}
			}
		}

		#endregion properties

		#region methods

		public bool? GetConfirmation(UserRequest request)
		{
			lock (consoleLock)
			{
				WriteDescription(request);

				var question = string.Format(formatProvider, "{0} [{1}/{2}/{3}] ", request.Prompt, yesKey, noKey, cancelKey);

				Console.Write(question);

				var answer = ReadConfirmation();

				// A terminal waits for an answering key; redirected input asks again after any
				// other line.
				while (answer == null)
				{
					if (Console.IsInputRedirected)
					{
						Console.Write(Environment.NewLine + question);
					}

					answer = ReadConfirmation();
				}

				if (Console.IsInputRedirected)
				{
					Console.WriteLine();
				}
				else
				{
					Console.WriteLine(answer);
				}

				if (answer == cancelKey)
				{
					return null;
				}

				return answer == yesKey;
			}
		}

		public bool GetIsCancellationRequested()
		{
			if (Console.IsInputRedirected || !Monitor.TryEnter(consoleLock))
			{
				return false;
			}

			try
			{
				var isCancelled = false;

				while (!isCancelled && Console.KeyAvailable)
				{
					isCancelled = Console.ReadKey(intercept: true).Key == cancelKey;
				}

				return isCancelled;
			}
			finally
			{
				Monitor.Exit(consoleLock);
			}
		}

		public string GetVerifiedInput(VerifiableUserRequest request)
		{
			return GetVerified(request, false);
		}

		public string GetVerifiedSecret(VerifiableUserRequest request)
		{
			return GetVerified(request, true);
		}

		public void Display(string message)
		{
			Console.WriteLine(message);
		}

		/// <summary>
		/// Asks until the answer passes the request's check; null on cancel or end of input.
		/// </summary>
		private string GetVerified(VerifiableUserRequest request, bool isSecret)
		{
			lock (consoleLock)
			{
				WriteDescription(request);

				while (true)
				{
					Console.Write(request.Prompt + (isSecret ? " " : Environment.NewLine));

					var answer = ReadAnswer(isSecret);

					if (answer == null || request.Verify == null)
					{
						return answer;
					}

					var result = request.Verify(answer);

					if (result.IsValid)
					{
						return answer;
					}

					Console.WriteLine(result.ToString(Environment.NewLine));
				}
			}
		}

		/// <summary>
		/// One line for a secret, otherwise lines up to an empty one; the end of redirected input
		/// ends the answer, the cancel key drops it.
		/// </summary>
		private string ReadAnswer(bool isSecret)
		{
			var line = ReadLine(isSecret);

			if (isSecret && Console.IsInputRedirected)
			{
				Console.WriteLine();
			}

			if (line == null)
			{
				return null;
			}

			var text = new StringBuilder(line);

			while (!isSecret && line.Length > 0)
			{
				line = ReadLine(false);

				if (line == null)
				{
					return Console.IsInputRedirected ? text.ToString() : null;
				}

				if (line.Length > 0)
				{
					text.Append(Environment.NewLine);
					text.Append(line);
				}
			}

			return text.ToString();
		}

		private string ReadLine(bool isSecret)
		{
			if (Console.IsInputRedirected)
			{
				return Console.In.ReadLine();
			}

			return ReadKeyLine(isSecret);
		}

		/// <summary>
		/// Reads one line key by key, echoing the mask for secrets; null for the cancel key.
		/// </summary>
		private string ReadKeyLine(bool isSecret)
		{
			var line = new StringBuilder();
			var key = Console.ReadKey(intercept: true);

			while (key.Key != cancelKey && key.Key != ConsoleKey.Enter)
			{
				if (key.Key == ConsoleKey.Backspace && line.Length > 0)
				{
					line.Length--;
					Console.Write("\b \b");
				}
				else if (key.KeyChar != '\0' && !char.IsControl(key.KeyChar))
				{
					line.Append(key.KeyChar);
					Console.Write(isSecret ? mask : key.KeyChar);
				}

				key = Console.ReadKey(intercept: true);
			}

			Console.WriteLine();

			if (key.Key == cancelKey)
			{
				return null;
			}

			return line.ToString();
		}

		/// <summary>
		/// A terminal answers with one of the three keys, redirected input with a line.
		/// </summary>
		private ConsoleKey? ReadConfirmation()
		{
			if (Console.IsInputRedirected)
			{
				return ParseAnswer(Console.In.ReadLine());
			}

			var key = Console.ReadKey(intercept: true).Key;

			if (key == cancelKey || key == yesKey || key == noKey)
			{
				return key;
			}

			return null;
		}

		/// <summary>
		/// A line answers with a key's name or its first letter, in any case; the end of input
		/// cancels.
		/// </summary>
		private ConsoleKey? ParseAnswer(string line)
		{
			if (line == null)
			{
				return cancelKey;
			}

			var answer = line.Trim();

			foreach (var key in new[] { cancelKey, yesKey, noKey })
			{
				var name = key.ToString();

				if (answer.Equals(name, StringComparison.OrdinalIgnoreCase) || answer.Equals(name.Substring(0, 1), StringComparison.OrdinalIgnoreCase))
				{
					return key;
				}
			}

			return null;
		}

		private static void WriteDescription(UserRequest request)
		{
			if (request.Description != null)
			{
				Console.WriteLine(request.Description);
			}
		}

		#endregion methods
	}
}
