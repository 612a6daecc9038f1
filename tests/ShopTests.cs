/*
 * Drives the character list, gacha, matsu purchase and item exchange screens by running the host
 * over a DataFolder. Each test checks both the printed screens and the user stored by the server.
 * Output is split on "scene: ", so screens[i] is the text from the i-th show up to the next one.
 * Between runs, tests edit the player's PlayerPrefs, or the state.json of their own stopped
 * GameServer, and start again from the title as a returning player. One test loads StartupHook
 * into the host process through DOTNET_STARTUP_HOOKS, making purchases paid and watching the
 * printed lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Game.Scripts.Common.Data;
using UnityEngine;
using Xunit;

[Collection("game")]
public class ShopTests
{
	readonly ServerFixture server;

	public ShopTests(ServerFixture server)
	{
		this.server = server;
	}

	/// <summary>The server's record of the data folder's user.</summary>
	static JsonNode User(string stateFolder, DataFolder data)
	{
		// Reads state.json afresh and picks the user by the id stored under __User_ID__ in the
		// data folder's prefs. The result is null if the server has no such user.
		return JsonNode.Parse(File.ReadAllText(Path.Combine(stateFolder, "state.json")))["Users"][data.Pref("__User_ID__")];
	}

	[Fact]
	public void The_characters_are_listed_a_detail_opens_and_the_favourite_picked_is_kept_and_shown_in_Main()
	{
		using (var data = new DataFolder())
		{
			string output = data.Host(DataFolder.Then(DataFolder.ToMain("いちろう"), "click BtnOshimatsu", "wait 15", "show",
				"click OsomatsuListPage_2/IconScrollView/OsomatsuListItem", "wait 5", "show", "click BtnSelect", "wait 2", "click _selectButton", "wait 3",
				"click BtnMain", "wait 15", "show"));
			Assert.DoesNotContain("\n! ", output);
			string[] screens = output.Split("scene: ");
			Assert.StartsWith("Oshimatsu", screens[1]);
			Assert.Contains("OsomatsuListPage_6/IconScrollView/OsomatsuListItem/_osomatsuImage/_imageCharacter: [osomatsu_thumbnail_6100]", screens[1]);
			Assert.Contains("OsomatsuListItem/_osomatsuImage/_imageClosed: [unknown_thumbnail_0400]", screens[1]);
			Assert.Contains("OsomatsuDetailDialog(Clone)(Clone)/_labelName: Type2 Normal A", screens[2]);
			Assert.StartsWith("Main", screens[3]);
			Assert.Contains("OsomatsuDetails/NameLabel: Type2 Normal A", screens[3]);
			// The pick is stored on the server as character 2100, while Main names it Type2 Normal
			// A.
			Assert.Equal(2100, (int)User(server.State, data)["CharacterId"]);
		}
	}

	[Fact]
	public void A_character_kept_at_its_second_form_opens_on_it_and_its_detail_switches_to_the_first_form_and_back()
	{
		using (var data = new DataFolder())
		{
			data.Host(DataFolder.ToMain("ごろう"));
			// The prefs record of character 110 is edited directly, setting characterId to 1101
			// and level to 60. It is saved so the next host run reads it.
			string key = "__OsomatsuRepositories__osomatsu_info_110";
			JsonNode record = JsonNode.Parse(data.Pref(key));
			record["characterId"] = 1101;
			record["level"] = 60;
			PlayerPrefs.SetString(key, record.ToJsonString());
			PlayerPrefs.Save();
			// This run starts at the title as a returning player: the matsu dialog is closed and
			// StartButton pressed before the list opens.
			string output = data.Host("wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 15", "click BtnOshimatsu", "wait 15",
				"click OsomatsuListPage_1/IconScrollView/OsomatsuListItem", "wait 5", "show", "click BtnCheckBef", "wait 3", "click TapVoiceArea", "wait 1",
				"click BtnCheckAft", "wait 3", "click TapVoiceArea", "wait 1", "click BtnSelect", "wait 2", "click _selectButton", "wait 3");
			Assert.DoesNotContain("\n! ", output);
			Assert.Contains("OsomatsuDetailDialog(Clone)(Clone)/_labelName: Type1 Normal A Second", output);
			// Each form's voice plays once, and the captured ids must come in order: 1100 for
			// BtnCheckBef, then 1101 for BtnCheckAft.
			Assert.Equal(new[] { "1100", "1101" }, Regex.Matches(output, @"> play \S+/4ZuD/1/[A-Za-z0-9]{8}(110[01])_0").Select(m => m.Groups[1].Value));
			Assert.Equal(1101, (int)User(server.State, data)["CharacterId"]);
		}
	}

	[Fact]
	public void A_single_gacha_spends_matsu_and_adds_the_drawn_character_and_too_few_matsu_for_ten_ends_in_an_unpaid_purchase()
	{
		using (var data = new DataFolder())
		{
			string output = data.Host(DataFolder.Then(DataFolder.ToMain("じろきち"), "click BtnGacha", "wait 15", "click GachaScrollView/1/1ContinueBtn", "wait 1",
				"click DialogS_OC(Clone)/_okButton", "wait 8", "click ButtonTap", "wait 20", "show", "click EndBtn", "wait 6", "show",
				"click GachaScrollView/1/10ContinueBtn", "wait 1", "click DialogS_OC(Clone)/_okButton", "wait 3", "show",
				"click BuyMatsuScrollViewGrid/BuyMatsuScrollViewListItem", "wait 1", "click DialogS_OC(Clone)/_okButton", "wait 5", "show"));
			Assert.DoesNotContain("\n! ", output);
			string[] screens = output.Split("scene: ");
			Assert.Matches("Panel_Result/Label: Type[1-6] ", screens[1]);
			Assert.Contains("_matsuLabel: 5", screens[2]);
			Assert.Contains("BuyMatsuScrollViewListItem(Clone)/ListItemTxt1:   50個", screens[3]);
			// Buying the first matsu item is reported as not purchased. The label stays at 5, and
			// the server's free and paid matsu together also stay at 5.
			Assert.Contains("> purchase flow com.example.puzzleapp.matsu_10 not purchased", output);
			Assert.Contains("購入に失敗しました。", screens[4]);
			Assert.Contains("_matsuLabel: 5", screens[4]);
			JsonNode user = User(server.State, data);
			Assert.Equal(5, (int)user["MatsuFree"] + (int)user["Matsu"]);
			Assert.Equal(7, user["Characters"].AsArray().Count);
		}
	}

	[Fact]
	public void Ten_at_once_spends_the_ten_draw_cost_shows_ten_characters_and_the_last_step_gives_a_character_ticket()
	{
		// This test uses its own state folder under the temp path. Its server can then be stopped
		// and its file edited without touching the shared fixture.
		string state = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
		using (var data = new DataFolder())
		{
			var own = GameServer.Start(0, state);
			data.HostWith("http://127.0.0.1:" + own.Port, DataFolder.ToMain("とおる"));
			// The server is stopped before state.json is edited and started again on the same
			// folder afterwards, so it loads the edited user: 60 free matsu and a step count of 3
			// for gacha 1.
			own.Stop();
			var json = JsonNode.Parse(File.ReadAllText(Path.Combine(state, "state.json")));
			json["Users"][data.Pref("__User_ID__")]["MatsuFree"] = 60;
			json["Users"][data.Pref("__User_ID__")]["GachaSteps"] = new JsonObject { ["1"] = 3 };
			File.WriteAllText(Path.Combine(state, "state.json"), json.ToJsonString());
			own = GameServer.Start(0, state);
			try
			{
				var commands = new[] { "wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 15", "click BtnGacha", "wait 15",
					"click GachaScrollView/1/10ContinueBtn", "wait 1", "click DialogS_OC(Clone)/_okButton", "wait 8", "click TicketItemGet(Clone)/_skillEff", "wait 3", "click ButtonTap", "wait 25" };
				// Then appends show, OkBtn and a wait ten times, so each of the ten results is
				// printed and dismissed.
				for (int i = 0; i < 10; i++) commands = DataFolder.Then(commands, "show", "click Panel_Result/OkBtn", "wait 5");
				string output = data.HostWith("http://127.0.0.1:" + own.Port, DataFolder.Then(commands, "click EndBtn", "wait 6", "show"));
				Assert.DoesNotContain("\n! ", output);
				Assert.Equal(10, Regex.Matches(output, "Panel_Result/Label: Type").Count);
				Assert.Contains("_matsuLabel: 10", output.Split("scene: ").Last());
				// The user's 60 free matsu have become 10, matching the label on the last screen.
				Assert.Equal(10, (int)User(state, data)["MatsuFree"]);
				Assert.Equal("1", data.Pref("__PlayerRepositories__ChangeCharaTicket__"));
			}
			finally
			{
				own.Stop();
				// A folder that is still held open is left behind instead of failing the test.
				try { Directory.Delete(state, true); } catch (IOException) { }
			}
		}
	}

	[Fact]
	public void The_last_ticket_character_drawn_with_item_tickets_makes_the_ticket_gacha_refuse_to_draw_again()
	{
		string state = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
		using (var data = new DataFolder())
		{
			var own = GameServer.Start(0, state);
			data.HostWith("http://127.0.0.1:" + own.Port, DataFolder.ToMain("ろくすけ"));
			own.Stop();
			var json = JsonNode.Parse(File.ReadAllText(Path.Combine(state, "state.json")));
			JsonNode user = json["Users"][data.Pref("__User_ID__")];
			// Characters 1320 to 5320 are added on the server, and their prefs records are set
			// enabled. A record's key ends in id / 10, so 1320 maps to 132.
			foreach (int id in new[] { 1320, 2320, 3320, 4320, 5320 })
			{
				user["Characters"].AsArray().Add(id);
				JsonNode record = JsonNode.Parse(PlayerPrefs.GetString("__OsomatsuRepositories__osomatsu_info_" + id / 10));
				record["enabled"] = true;
				PlayerPrefs.SetString("__OsomatsuRepositories__osomatsu_info_" + id / 10, record.ToJsonString());
			}
			// 100 item tickets are put in the prefs for the ticket gacha.
			PlayerPrefs.SetInt("__PlayerRepositories__ChangeItemTicket__", 100);
			PlayerPrefs.Save();
			File.WriteAllText(Path.Combine(state, "state.json"), json.ToJsonString());
			own = GameServer.Start(0, state);
			try
			{
				string output = data.HostWith("http://127.0.0.1:" + own.Port, "wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 15",
					"click BtnGacha", "wait 15", "click GachaScrollView/2/1ContinueBtn", "wait 1", "click DialogS_OC(Clone)/_okButton", "wait 8",
					"click ButtonTap", "wait 20", "show", "click EndBtn", "wait 6", "click GachaScrollView/2/1ContinueBtn", "wait 1", "show");
				Assert.DoesNotContain("\n! ", output);
				string[] screens = output.Split("scene: ");
				// The draw gives Type6 Ticket, and the server then holds 6320. A second attempt is
				// refused with a DialogS_OK.
				Assert.Contains("Panel_Result/Label: Type6 Ticket", screens[1]);
				Assert.Contains("GachaScrollView/2/TicketLabels/ItemLabel2: 0", screens[2]);
				Assert.Contains("DialogS_OK(Clone)/_labelBody: 対象キャラをすべてＧＥＴしました。", screens[2]);
				Assert.Contains(6320, User(state, data)["Characters"].AsArray().Select(c => (int)c));
			}
			finally
			{
				own.Stop();
				try { Directory.Delete(state, true); } catch (IOException) { }
			}
		}
	}

	[Fact]
	public void Matsu_and_item_tickets_are_exchanged_for_items()
	{
		using (var data = new DataFolder())
		{
			string output = data.Host(DataFolder.Then(DataFolder.ToMain("さぶた"), "click BtnShop", "wait 15", "click ChangeMatsu/ChangeMatsuItemButton_5", "wait 2",
				"click SelectButtons/NextButton", "wait 1", "click BuyButton", "wait 2", "click _selectButton", "wait 3", "show"));
			Assert.Contains("スペシャルブロックx3を交換しました。", output);
			Assert.Contains("_matsuLabel: 7", output);
			Assert.Equal(7, (int)User(server.State, data)["MatsuFree"]);
			Assert.Equal(3, (int)User(server.State, data)["Items"]["7"]);

			// The second run starts with 30 item tickets and presses BtnRight twice before
			// BtnExchange. Afterwards the server holds 2 of item 2, and the prefs hold 30 − 20 =
			// 10 tickets.
			PlayerPrefs.SetInt("__PlayerRepositories__ChangeItemTicket__", 30);
			PlayerPrefs.Save();
			output = data.Host("wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 15", "click BtnShop", "wait 15",
				"click ChangeTicketItemBox_SCORE_POINT_UP/Image", "click ChangeTicketItemBox_SCORE_POINT_UP/Arrow/BtnRight",
				"click ChangeTicketItemBox_SCORE_POINT_UP/Arrow/BtnRight", "click ChangeTicket/BtnExchange", "wait 1", "show", "click _okButton", "wait 2", "show");
			Assert.DoesNotContain("\n! ", output);
			string[] screens = output.Split("scene: ");
			Assert.Contains("アイテム交換券20枚を使って", screens[1]);
			Assert.Contains("アイテムを交換しました。", screens[2]);
			Assert.Contains("_txtTicketNum:  10枚", screens[2]);
			Assert.Equal(2, (int)User(server.State, data)["Items"]["2"]);
			Assert.Equal("10", data.Pref("__PlayerRepositories__ChangeItemTicket__"));
		}
	}

	[Fact]
	public void From_the_Menu_a_character_ticket_gives_five_matsu_a_paid_purchase_reaches_the_receipt_check_and_a_stale_gacha_list_is_downloaded_again()
	{
		using (var data = new DataFolder())
		{
			data.Host(DataFolder.ToMain("しろう"));
			// One character ticket is placed in the prefs before the run.
			PlayerPrefs.SetInt("__PlayerRepositories__ChangeCharaTicket__", 1);
			PlayerPrefs.Save();
			string output;
			try
			{
				// The hook's assembly is this test assembly. The variable is set only around this
				// one run and cleared in finally, so later host runs start without it.
				Environment.SetEnvironmentVariable("DOTNET_STARTUP_HOOKS", typeof(StartupHook).Assembly.Location);
				output = data.Host("wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 15", "click BtnMenu", "wait 15", "click TicketCharaBtn", "wait 15", "show",
					"click OsomatsuListPage_1/IconScrollView/TicketMatsuListItem", "wait 1", "click _selectButton", "wait 3", "show",
					"click DialogS_OK(Clone)/_okButton", "wait 1", "click BtnMatsu", "wait 1", "click DialogS_OC(Clone)/_okButton", "wait 3",
					"click BuyMatsuScrollViewGrid/BuyMatsuScrollViewListItem", "wait 1", "click DialogS_OC(Clone)/_okButton", "wait 3", "show",
					"click DialogL_OK(Clone)/_okButton", "click BuyMatsuDialog(Clone)/_closeButton", "wait 2",
					"click BtnGacha", "wait 15", "show", "click GachaScrollView/1/1ContinueBtn", "wait 1", "click DialogS_OC(Clone)/_okButton", "wait 8", "show",
					"click DialogS_OK(Clone)/_okButton", "wait 20", "show", "click BtnMenu", "wait 15", "click TicketCharaBtn", "wait 15",
					"click TicketCharacterManager/BtnMenuBack", "wait 15", "show");
			}
			finally
			{
				Environment.SetEnvironmentVariable("DOTNET_STARTUP_HOOKS", null);
			}
			Assert.DoesNotContain("\n! ", output);
			// Lines printed between two shows, such as the consume and receipt queue lines, belong
			// to the earlier screen.
			string[] screens = output.Split("scene: ");
			Assert.StartsWith("TicketCharacter", screens[1]);
			Assert.Contains("_lblTicketChara: x1枚", screens[1]);
			Assert.Contains("『松×5』個を\\nお届けしました", screens[2]);
			Assert.Contains("_matsuLabel: 15", screens[2]);
			// The purchase was consumed, and while its receipt check was pending the receipt was
			// still queued.
			Assert.Contains("> consume {\"orderId\":", screens[2]);
			Assert.Contains("receipt queue: com.example.puzzleapp.matsu_10#{\"orderId\":", screens[2]);
			Assert.Contains("購入に失敗しました。", screens[3]);
			Assert.Contains("_matsuLabel: 15", screens[3]);
			// The hook raised gacha 1's consume1 when Gacha was first reached. Trying to draw
			// therefore finds the client's list out of date, and the list is downloaded again.
			Assert.Contains("最新ファイルが見つかりました。", screens[5]);
			Assert.StartsWith("Gacha", screens[6]);
			Assert.Contains("アップデートが完了しました。", screens[6]);
			Assert.StartsWith("Menu", screens[7]);
			// After the check, the stored receipt is emptied.
			Assert.Equal("", data.Pref("__PlayerRepositories__Receipt__"));
			Assert.Equal(15, (int)User(server.State, data)["MatsuFree"]);
		}
	}
}

/// <summary>
/// The test code that From_the_Menu_a_character_ticket_gives_five_matsu_... loads into its host process (DOTNET_STARTUP_HOOKS): the
/// billing stand-in set paid; on the host's printed lines, the first Gacha screen makes the client's gacha list stale
/// (a changed cost), and a consumed purchase is followed by a line with the receipt queue while its check is out.
/// </summary>
public static class StartupHook
{
	public static void Initialize()
	{
		Android.BillingService.Paid = true;
		Console.SetOut(new Watch(Console.Out));
	}

	/// <summary>
	/// Forwards all output unchanged. Write(char) is the one member TextWriter requires, and
	/// WriteLine(string) is overridden too so whole lines can be matched; only lines passed to it
	/// are checked.
	/// </summary>
	sealed class Watch : TextWriter
	{
		readonly TextWriter inner;
		/// <summary>
		/// Set on the first "scene: Gacha" line, so the master cost is changed only once per run.
		/// </summary>
		bool gacha;

		public Watch(TextWriter inner) { this.inner = inner; }
		public override System.Text.Encoding Encoding { get { return inner.Encoding; } }
		public override void Write(char value) { inner.Write(value); }

		public override void WriteLine(string value)
		{
			inner.WriteLine(value);
			if (value == "scene: Gacha" && !gacha) { gacha = true; GachaDataRepositories.Instance.GetGachaListMasterId(1).consume1 = 4; }
			// Each consume line adds a new object whose ReceiptQueue prints the queue every frame
			// while the receipt check is waiting.
			if (value.StartsWith("> consume ")) new GameObject("receipt check").AddComponent<ReceiptQueue>();
		}
	}

	sealed class ReceiptQueue : MonoBehaviour
	{
		void Update()
		{
			if (global::User.Iab.IabService.WaitFotReceiptCheck()) Console.WriteLine("receipt queue: " + Singleton<PlayerRepositories>.Instance.ReceiptData);
		}
	}
}
