using System.Diagnostics;
using System.IO;
using Xunit;

namespace Solid.Commands.Tests
{
	/// <summary>
	/// Runs the README's example program, which reads its own command line through
	/// SafelyProcessCommandLine.
	/// </summary>
	public class ExampleTests
	{
		[Theory]
		[InlineData("greet --name World -t 2", 0, "Hello, World.\nHello, World.")]
		[InlineData("greet", 8, "The parameter \"name\" has no value.")]
		[InlineData("greet --name World --times x", 8, "The value \"x\" cannot be converted")]
		[InlineData("greet --name World -t 1 --times 2", 8, "Invalid syntax. The parameter name or alias \"times\" is used more than once.")]
		public void TheExampleAnswersWithItsExitCode(string arguments, int exitCode, string output)
		{
			var directory = new DirectoryInfo(System.AppContext.BaseDirectory);
			var greeter = Path.Combine(directory.FullName, "../../../../../examples/Greeter/bin", directory.Parent.Name, directory.Name, "Greeter.dll");
			var start = new ProcessStartInfo("dotnet", "\"" + greeter + "\" " + arguments) { RedirectStandardOutput = true, RedirectStandardInput = true };

			using (var process = Process.Start(start))
			{
				var text = process.StandardOutput.ReadToEnd();
				process.WaitForExit();

				Assert.Equal(exitCode, process.ExitCode);
				Assert.Contains(output, text.Replace("\r", ""));
			}
		}
	}
}
