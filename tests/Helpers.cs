// Test helpers: the game's server stand-in for the whole test run, a fresh data folder for each test, and the host
// run as its own process with a command script.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The server stand-in that every test's game talks to (through http_proxy, as the host does).</summary>
public sealed class ServerFixture : IDisposable
{
	public readonly string State = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
	public readonly GameServer Server;

	public ServerFixture()
	{
		Server = GameServer.Start(0, State);
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.Port);
		Natives.Install(typeof(BindAdTool).Assembly);
		Scenes.Register();
	}

	public void Dispose()
	{
		Server.Stop();
		try { Directory.Delete(State, true); } catch (IOException) { }
	}
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<ServerFixture> { }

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
		return HostWith(null, commands);
	}

	/// <summary>As Host, with the game's hosts pointed at the given proxy instead of the test run's server.</summary>
	public string HostWith(string proxy, params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet", "exec \"" + System.IO.Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		start.Environment["GAME_DATA"] = Path;
		start.Environment["GAME_SEED"] = "1";
		if (proxy != null) start.Environment["http_proxy"] = proxy;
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

	/// <summary>The commands that take a new player from the start to the nickname screen.</summary>
	public static readonly string[] ToNickname = { "wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 8" };

	/// <summary>The commands that take a new player from the start to Main, with the given nickname.</summary>
	public static string[] ToMain(string nickname)
	{
		return ToNickname.Concat(new[] { "type _inputObject " + nickname, "click OkButton", "wait 2", "click _okButton", "wait 15" }).ToArray();
	}

	/// <summary>A command list followed by more commands.</summary>
	public static string[] Then(string[] first, params string[] more) { return first.Concat(more).ToArray(); }

	/// <summary>A value the game stored in its PlayerPrefs file.</summary>
	public string Pref(string key)
	{
		Environment.SetEnvironmentVariable("GAME_DATA", Path);
		Player.Reset();
		return PlayerPrefs.GetString(key, PlayerPrefs.GetInt(key, int.MinValue) == int.MinValue ? null : PlayerPrefs.GetInt(key, 0).ToString());
	}

	public void Dispose()
	{
		Player.Reset();
		try { Directory.Delete(Path, true); } catch (IOException) { }
	}
}
