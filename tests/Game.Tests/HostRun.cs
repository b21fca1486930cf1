using System;
using System.Diagnostics;
using System.IO;

// Runs the host program as a player would: a fresh process with the given input lines, its saved data in one
// folder per test (kept between runs of the same HostRun, so progress carries over as on a phone), and the cloud
// database (HOST_CLOUD_DATA) in a folder inside it, never the machine's shared one.
public sealed class HostRun : IDisposable
{
	public readonly string folder = Path.Combine(Path.GetTempPath(), "host-run-" + Guid.NewGuid());

	public string cloud { get { return Path.Combine(folder, "cloud"); } }

	public string Play(params string[] lines) { return PlayWith(null, lines); }

	public string PlayWith(string arguments, params string[] lines)
	{
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" " + arguments)
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		start.Environment["HOST_PERSISTENT_DATA"] = folder;
		start.Environment["HOST_CLOUD_DATA"] = cloud;
		using (Process process = Process.Start(start))
		{
			var error = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output + error.Result;
		}
	}

	public void Dispose()
	{
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
	}
}
