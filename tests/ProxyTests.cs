/*
 * Checks that the host, run on the subassembly in a fresh folder, prints one line per forwarded
 * call and leaves a compiled proxy assembly there. Each test copies the built files into a
 * temporary folder, runs the host there under mono, and compares the combined output with the
 * expected lines. The tests expect the template's write time, compared with the proxy's, to decide
 * whether the proxy is rebuilt.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class ProxyTests
{
	/// <summary>
	/// Builds the expected output as one line per call, in the host's call order, with afterVersion
	/// after the version, so Calls(" changed") ends all four lines with " changed".
	/// </summary>
	static string Calls(string afterVersion)
	{
		string calls = "";
		foreach (string name in new string[] { "GetLogicalNames", "GetInputParameters", "GetOutputParameters", "Draw" })
			calls += name + " RStO12_Zeile_2_Tafel_4_V2020_1 f33ffb271ddb4536bb6ed1014af1fd4a 13.0.1361.0" + afterVersion + "\n";
		return calls;
	}

	// A fresh folder plays the host's executable folder.
	static string NewFolder()
	{
		string built = Path.Combine(AppContext.BaseDirectory, "../../../../example/bin/Debug/net48");
		string folder = Directory.CreateTempSubdirectory().FullName;
		foreach (string name in new string[] { "Host.exe", "RStO12_Zeile_2_Tafel_4_V2020_1.dll", "ProxyDllTemplate.tpl" })
			File.Copy(Path.Combine(built, name), Path.Combine(folder, name));
		return folder;
	}

	static string Run(string folder, bool fails = false)
	{
		var start = new ProcessStartInfo("mono", "Host.exe RStO12_Zeile_2_Tafel_4_V2020_1.dll");
		start.WorkingDirectory = folder;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		using (Process process = Process.Start(start))
		{
			// Output and error are joined, so a failing assertion shows both.
			string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
			process.WaitForExit();
			// Passes only when a nonzero exit code matches fails.
			Assert.True(fails == (process.ExitCode != 0), output);
			return output;
		}
	}

	[Fact]
	public void FirstLoadCompilesTheProxyAndForwardsEachCall()
	{
		string folder = NewFolder();
		Assert.Equal(Calls(""), Run(folder));
		Assert.True(File.Exists(Path.Combine(folder, "f33ffb271ddb4536bb6ed1014af1fd4a_Proxy.dll")));
	}

	[Fact]
	public void TheProxyIsCompiledAgainOnlyWhenTheTemplateIsNewer()
	{
		string folder = NewFolder();
		string template = Path.Combine(folder, "ProxyDllTemplate.tpl");
		Run(folder);
		// Makes a rebuilt proxy print " changed" after the version, which shows in the output
		// which build ran.
		File.WriteAllText(template, File.ReadAllText(template).Replace("%Version_Proxy%\"", "%Version_Proxy% changed\""));
		DateTime compiled = File.GetLastWriteTime(Path.Combine(folder, "f33ffb271ddb4536bb6ed1014af1fd4a_Proxy.dll"));

		// An older template keeps the existing proxy.
		File.SetLastWriteTime(template, compiled.AddHours(-1));
		Assert.Equal(Calls(""), Run(folder));

		File.SetLastWriteTime(template, compiled.AddHours(1));
		Assert.Equal(Calls(" changed"), Run(folder));

		// Without a template, the last compiled proxy still runs.
		File.Delete(template);
		Assert.Equal(Calls(" changed"), Run(folder));
	}

	[Fact]
	public void ATemplateThatDoesNotCompileFailsTheRun()
	{
		string folder = NewFolder();
		File.WriteAllText(Path.Combine(folder, "ProxyDllTemplate.tpl"), "not C#");
		Assert.Contains("Failed to compile assembly from source!", Run(folder, true));
	}
}
