/*
 * Runs the Greeter example as a separate dotnet process and checks its exit code and what it
 * writes. GreeterFolder locates Greeter's build output from the test assembly's own output folder.
 * AssertRun removes carriage returns before comparing, so the expected text can use plain line
 * breaks.
 */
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
			AssertRun(Path.Combine(GreeterFolder(), "Greeter.dll"), arguments, exitCode, output);
		}

		[Fact]
		public void TheExampleReadsItsCommandFromAProgramPathWithASpace()
		{
			// The copy goes in a folder whose name has a space, inside a random temp folder.
			// Deleting that random parent in finally removes everything.
			var copy = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Greeter copy"));

			try
			{
				foreach (var file in Directory.GetFiles(GreeterFolder()))
				{
					File.Copy(file, Path.Combine(copy.FullName, Path.GetFileName(file)));
				}

				AssertRun(Path.Combine(copy.FullName, "Greeter.dll"), "greet --name World", 0, "Hello, World.");
			}
			finally
			{
				copy.Parent.Delete(true);
			}
		}

		private static string GreeterFolder()
		{
			var directory = new DirectoryInfo(System.AppContext.BaseDirectory);

			// Goes five levels up from the test output folder, then reuses that folder's last two
			// names to pick the matching Greeter build.
			return Path.Combine(directory.FullName, "../../../../../examples/Greeter/bin", directory.Parent.Name, directory.Name);
		}

		private static void AssertRun(string greeter, string arguments, int exitCode, string output)
		{
			// Quoting the program path keeps a path with a space as one argument to dotnet.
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
