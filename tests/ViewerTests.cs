using System.Diagnostics;
using Xunit;

public class ViewerTests
{
	// Starts the viewer as a user does, with input lines as its mouse and keyboard, and gives what it printed.
	static string Run(string input, string file = null)
	{
		var start = new ProcessStartInfo("mono", "\"" + typeof(Module).Assembly.Location + "\"" + (file == null ? "" : " \"" + file + "\""))
		{
			UseShellExecute = false,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		using (var viewer = Process.Start(start))
		{
			viewer.StandardInput.Write(input);
			viewer.StandardInput.Close();
			string output = viewer.StandardOutput.ReadToEnd();
			viewer.WaitForExit();
			Assert.Equal(0, viewer.ExitCode);
			return output;
		}
	}

	[Fact]
	public void ClosingTheMainWindowEndsTheProgramAndDestroysTheOthers()
	{
		string output = Run("1 16 0 0\n");
		Assert.Contains("window 1 created: ", output);
		Assert.EndsWith("window 1 destroyed\n-> 0\nwindow 2 destroyed\n", output);
	}
}
