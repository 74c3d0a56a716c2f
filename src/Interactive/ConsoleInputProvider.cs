using System;
using System.Globalization;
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
			this.formatProvider = formatProvider ?? CultureInfo.CurrentCulture;
			this.yesKey = yesKey;
			this.noKey = noKey;
			this.cancelKey = cancelKey;
			this.mask = mask;
		}

		#endregion constructors

		#region fields

		private readonly IFormatProvider formatProvider;
		private readonly ConsoleKey yesKey, noKey, cancelKey;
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
				ConsoleKey? answer;
				// A terminal waits for an answering key; redirected input asks again after any other line.
				while ((answer = Console.IsInputRedirected ? ParseAnswer(Console.In.ReadLine()) : Match(Console.ReadKey(intercept: true).Key)) == null)
				{
					Console.Write(Console.IsInputRedirected ? Environment.NewLine + question : string.Empty);
				}
				Console.WriteLine(Console.IsInputRedirected ? string.Empty : answer.ToString());
				return answer == cancelKey ? null : answer == yesKey;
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

		public string GetVerifiedInput(VerifiableUserRequest request) => GetVerified(request, false);

		public string GetVerifiedSecret(VerifiableUserRequest request) => GetVerified(request, true);

		public void Display(string message) => Console.WriteLine(message);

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
					var result = answer == null ? null : request.Verify?.Invoke(answer);
					if (result == null || result.IsValid)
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
			Func<string> readLine = Console.IsInputRedirected ? Console.In.ReadLine : () => ReadKeyLine(isSecret);
			var line = readLine();
			Console.Write(isSecret && Console.IsInputRedirected ? Environment.NewLine : string.Empty);
			var text = new StringBuilder(line);
			while (!isSecret && !string.IsNullOrEmpty(line) && !string.IsNullOrEmpty(line = readLine()))
			{
				text.Append(Environment.NewLine).Append(line);
			}
			return line == null && (text.Length == 0 || !Console.IsInputRedirected) ? null : text.ToString();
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
			return key.Key == cancelKey ? null : line.ToString();
		}

		/// <summary>
		/// The end of input cancels; whole key names go before first characters ("Escape" is no E).
		/// </summary>
		private ConsoleKey? ParseAnswer(string line) => line == null ? cancelKey :
			Match(key => string.Equals(line.Trim(), key.ToString(), StringComparison.OrdinalIgnoreCase))
			?? Match(key => line.Trim().Length > 0 && KeyChar(key) == char.ToUpperInvariant(line.Trim()[0]));

		private ConsoleKey? Match(ConsoleKey pressed) => Match(key => key == pressed);

		private ConsoleKey? Match(Func<ConsoleKey, bool> isMatch) =>
			isMatch(cancelKey) ? cancelKey : isMatch(yesKey) ? yesKey : isMatch(noKey) ? noKey : null;

		private static char KeyChar(ConsoleKey key) => key is >= ConsoleKey.A and <= ConsoleKey.Z or >= ConsoleKey.D0 and <= ConsoleKey.D9 ? (char)key
			: key is >= ConsoleKey.NumPad0 and <= ConsoleKey.NumPad9 ? (char)('0' + (key - ConsoleKey.NumPad0)) : '\0';

		private static void WriteDescription(UserRequest request) =>
			Console.Write((request ?? throw new ArgumentNullException(nameof(request))).Description is string description ? description + Environment.NewLine : string.Empty);

		#endregion methods
	}
}
