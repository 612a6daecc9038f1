// Test helpers: a fresh data folder for each test, and the host run as its own process with a command script.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh, empty data folder for the engine stand-in (GAME_DATA), dropped afterwards.</summary>
public sealed class DataFolder : IDisposable
{
	public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public DataFolder()
	{
		Directory.CreateDirectory(Path);
		Environment.SetEnvironmentVariable("GAME_DATA", Path);
		Player.Reset();
	}

	/// <summary>Runs the host (the game's start) on this data folder with the given commands; returns what it printed.</summary>
	public string Host(params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet", "exec \"" + System.IO.Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		start.Environment["GAME_DATA"] = Path;
		using (var p = Process.Start(start))
		{
			var err = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(120000), "the host did not end");
			return output + err.Result;
		}
	}

	public void Dispose()
	{
		Player.Reset();
		try { Directory.Delete(Path, true); } catch (IOException) { }
	}
}
