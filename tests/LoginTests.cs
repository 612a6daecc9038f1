using System.Collections.Generic;
using System.IO;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Qualaro.Unity.Net;
using UnityEngine;
using Xunit;

[Collection("game")]
public class LoginTests
{
	readonly ServerFixture server;

	public LoginTests(ServerFixture server)
	{
		this.server = server;
	}

	[Fact]
	public void A_first_run_creates_a_user_downloads_the_data_and_reaches_Title_and_a_second_run_logs_the_same_user_in()
	{
		using (var data = new DataFolder())
		{
			// The first show comes one second in and is expected to show no ID yet; the second
			// comes 40 seconds later and is expected to show the Title scene.
			string first = data.Host("wait 1", "show", "wait 40", "show");
			Assert.Contains("LblUserId: ID:NONE", first);
			Assert.Contains("scene: Title", first);
			// Pref points PlayerPrefs at this data folder and reloads it, so it reads what the
			// host process saved before it ended.
			string id = data.Pref("__User_ID__");
			Assert.Matches("^[0-9]{9}$", id);
			Assert.Contains(id, File.ReadAllText(Path.Combine(server.State, "state.json")));
			Assert.True(File.Exists(Path.Combine(Application.filesDir, "server_assets", "assets_info.json")));

			string second = data.Host("wait 1", "show", "wait 40", "show");
			Assert.Contains("LblUserId: ID:" + id, second);
			Assert.Contains("scene: Title", second);
			Assert.Equal(id, data.Pref("__User_ID__"));
		}
	}

	[Fact]
	public void With_the_server_down_start_up_stops_at_the_1003_error()
	{
		using (var data = new DataFolder())
		{
			// The proxy is port 9 on this machine, where the test expects no listener, so every
			// request to the game's hosts fails.
			string output = data.HostWith("http://127.0.0.1:9", "wait 15", "show");
			Assert.Contains("scene: Login", output);
			Assert.Contains("(1003)", output);
			Assert.True(string.IsNullOrEmpty(data.Pref("__User_ID__")));
		}
	}

	[Fact]
	public void A_queued_request_that_fails_does_not_hold_up_the_requests_after_it()
	{
		using (new DataFolder())
		{
			var queue = new QUALARO_ConnectManager();
			var finished = new List<bool>();
			// The first URL is expected to fail and the second to succeed; the assert also checks
			// that they finish in the order they were queued.
			foreach (string url in new[] { URL.APP_SRV_ORIGIN + "api/missing.php", URL.API_URL })
				queue.AddRequest(QUALARO_NetConnection.Create(QUALARO_NetConnection.RequestType.POST, url, new Dictionary<string, string> { { "mode", "CreateUser" } },
					(QUALARO_NetConnection.EventType type, QUALARO_NetConnection target) => { if (type == QUALARO_NetConnection.EventType.FINISHED) finished.Add(target.isSuccess); }));
			// 100 frames of 0.05 seconds each give 5 seconds of game time for both requests to
			// finish.
			for (int frame = 0; frame < 100; frame++)
			{
				queue.Update();
				Player.Run(0.05f);
			}
			Assert.Equal(new[] { false, true }, finished);
		}
	}

	[Fact]
	public void The_login_answers_land_in_the_repositories()
	{
		using (var data = new DataFolder())
		{
			Player.LoadScene("Login");
			Player.Run(40);
			Assert.Equal("Title", Application.loadedLevelName);
			PlayerInfo player = Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo();
			Assert.Equal(PlayerPrefs.GetString("__User_ID__", ""), player.playerId);
			Assert.Equal(1, Singleton<PlayerRepositories>.Instance.matsuStatus);
			Assert.Equal("MATSU", SingletonMonoBehaviour<ItemDataRepositories>.Instance.GetItemMasterById(99).itemName);
			Assert.Empty(Player.Errors);
		}
	}
}
