/*
 * Drives the game host with scripted commands against a shared ServerFixture and checks the Title
 * scene and the paths out of it: version and links, nickname entry, the login bonus on a new day,
 * account takeover, footer navigation during maintenance, resending a stored receipt and the
 * update prompt. Each test uses its own DataFolder, reads the text the host prints and splits it
 * on "scene: ", so each shown scene lands in its own element and index 0 holds what came before
 * the first show. Tests that change the server's day, maintenance time or app version restore it
 * in a finally block, because the fixture is shared across the collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("game")]
public class TitleTests
{
	/// <summary>
	/// Shared fixture whose Server settings and State folder persist from one test to the next.
	/// </summary>
	readonly ServerFixture server;

	public TitleTests(ServerFixture server)
	{
		this.server = server;
	}

	/// <summary>
	/// Reads state.json from the server's state folder so a test can check what the server stored,
	/// such as the nickname.
	/// </summary>
	string State()
	{
		return File.ReadAllText(Path.Combine(server.State, "state.json"));
	}

	[Fact]
	public void The_title_shows_its_version_the_publicity_page_and_the_help_page()
	{
		using (var data = new DataFolder())
		{
			string output = data.Host("wait 40", "show", "click TxtBanner", "click BtnMatsuClose", "wait 2", "click HelpButton", "wait 1");
			Assert.Contains("scene: Title", output);
			Assert.Contains("ver 1.0.0", output);
			Assert.Contains("> open url http://app.example/sp/campaign/", output);
			Assert.Contains("> show web view http://app-info.puzzle-app.example/help/", output);
		}
	}

	[Fact]
	public void A_nickname_of_two_to_eight_characters_is_kept_and_leads_to_Main_and_one_character_is_refused()
	{
		using (var data = new DataFolder())
		{
			// The show after the one-character name lands in screens[1], and the show after the
			// three-character name and its confirmation lands in screens[2].
			string output = data.Host(DataFolder.ToNickname.Concat(new[] {
				"type _inputObject た", "click OkButton", "wait 2", "show",
				"type _inputObject たろう", "click OkButton", "wait 2", "click _okButton", "wait 15", "show" }).ToArray());
			string[] screens = output.Split("scene: ");
			Assert.StartsWith("Nickname", screens[1]);
			// The confirmation text must be missing after the one-character name, so that name
			// never reached the confirmation step.
			Assert.DoesNotContain("本当によろしいですか", screens[1]);
			Assert.StartsWith("Main", screens[2]);
			Assert.Contains("_nicknameLabel: たろう", screens[2]);
			Assert.Contains("_matsuLabel: 10", screens[2]);
			Assert.Contains("_lifeLabel: 6", screens[2]);
			Assert.Equal("1", data.Pref("__Setup_Nickname__"));
			Assert.Contains("たろう", State());
		}
	}

	[Fact]
	public void On_a_new_day_the_way_to_Main_goes_through_the_login_bonus_its_calendar_and_the_drawn_items_are_added()
	{
		using (var data = new DataFolder())
		{
			// The first run sets the account up in Main; the second run, with the server one day
			// ahead, counts as a new day.
			data.Host(DataFolder.ToMain("じろう"));
			try
			{
				server.Server.DayOffset = 1;
				string output = data.Host("wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 10", "click LoginBonusItem0", "wait 2", "show", "wait 5", "show", "click TouchText", "wait 10", "show");
				string[] screens = output.Split("scene: ");
				Assert.StartsWith("LoginBonus", screens[1]);
				Assert.Contains("ResultObject/ItemGrid1/ItemIcon: [07_", screens[1]);
				Assert.Contains("CalendarItem15/Label: 15", screens[2]);
				Assert.StartsWith("Main", screens[3]);
			}
			finally
			{
				server.Server.DayOffset = 0;
			}
			// The bonus history must hold a selected bonus id.
			Assert.Matches("\"selectBonusId\":[0-9]", data.Pref("__LoginBonusRepositories__LoginBonusHistories_"));
			// At least one item id from 1 to 9 must hold a count whose first digit is 1 to 9.
			Assert.Contains(Enumerable.Range(1, 9), id => Regex.IsMatch(data.Pref("__ItemDataRepositories__item_info_" + id), "\"count\":[1-9]"));
		}
	}

	[Fact]
	public void An_account_is_taken_over_with_its_code_and_user_id_and_a_wrong_code_is_refused()
	{
		using (var first = new DataFolder())
		using (var second = new DataFolder())
		{
			string issued = first.Host("wait 40", "click BtnMatsuClose", "wait 2", "click TakeOverButton", "wait 3", "click SecletCode_BtnIssue", "wait 2", "click CancelOK_BtnOk", "wait 3", "show");
			// The doubled escaping makes the regex match a backslash followed by n between the
			// user ID and the code, not a line break.
			Match m = Regex.Match(issued, "ユーザーID『([0-9]+)』\\\\n引継ぎコード『([A-Z0-9]+)』");
			Assert.True(m.Success, issued);
			string id = m.Groups[1].Value, code = m.Groups[2].Value;

			string output = second.Host("wait 40", "click BtnMatsuClose", "wait 2", "click TakeOverButton", "wait 3", "click SecletCode_BtnInput", "wait 2",
				"type IdInput " + id, "type CodeInput WRONG", "click CancelSend_BtnSend", "wait 2", "show",
				"type CodeInput " + code, "click CancelSend_BtnSend", "wait 2", "show", "click CancelTakeOver_BtnTakeOver", "wait 3");
			// screens[1] comes after the wrong code and screens[2] after the correct one.
			string[] screens = output.Split("scene: ");
			Assert.DoesNotContain("ニックネーム", screens[1]);
			Assert.Contains("＊ランク：1", screens[2]);
			Assert.Equal(id, second.Pref("__User_ID__"));

			// After its account is taken over, the first folder is run again; it must still reach
			// Title and record takeover status 1.
			Assert.Contains("scene: Title", first.Host("wait 40", "click BtnMatsuClose", "wait 2", "click TakeOverButton", "wait 3", "show"));
			Assert.Equal("1", first.Pref("__TakeOverManager__Status_"));
		}
	}

	[Fact]
	public void The_footer_changes_scene_unless_the_server_is_in_maintenance()
	{
		using (var data = new DataFolder())
		{
			string output;
			try
			{
				// Without maintenance the footer moves to Oshimatsu and back to Main.
				output = data.Host(DataFolder.ToMain("さぶろう").Concat(new[] { "click BtnOshimatsu", "wait 15", "show", "click BtnMain", "wait 15", "show" }).ToArray());
				server.Server.MaintenanceUntil = DateTime.Now.AddHours(1);
				// With maintenance set an hour ahead, the footer click leaves the game in Main,
				// which becomes screens[3].
				output += data.Host("wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 15", "click BtnOshimatsu", "wait 15", "show");
			}
			finally
			{
				server.Server.MaintenanceUntil = null;
			}
			string[] screens = output.Split("scene: ");
			Assert.StartsWith("Oshimatsu", screens[1]);
			Assert.StartsWith("Main", screens[2]);
			Assert.StartsWith("Main", screens[3]);
		}
	}

	[Fact]
	public void A_purchase_receipt_left_unconfirmed_is_sent_again_at_the_title_and_dropped_when_the_server_refuses_it()
	{
		using (var data = new DataFolder())
		{
			// The first run creates the data folder; the receipt and a send time of 1 are then
			// written directly and saved before the second run reads them.
			data.Host("wait 40");
			UnityEngine.PlayerPrefs.SetString("__PlayerRepositories__Receipt__", "com.example.matsu_5#order-1");
			UnityEngine.PlayerPrefs.SetString("__PlayerRepositories__ReceiptSendTime__", "1");
			UnityEngine.PlayerPrefs.Save();
			data.Host("wait 40");
			// Once the receipt is refused, the receipt is cleared and its send time goes back to
			// 0.
			Assert.Equal("", data.Pref("__PlayerRepositories__Receipt__"));
			Assert.Equal("0", data.Pref("__PlayerRepositories__ReceiptSendTime__"));
		}
	}

	[Fact]
	public void An_older_app_is_asked_to_update()
	{
		using (var data = new DataFolder())
		{
			string output;
			try
			{
				// A server version above the app's 1.0.0 keeps the game on Login, and OK opens a
				// store link.
				server.Server.AppVersion = "1.0.1";
				output = data.Host("wait 20", "click _okButton", "wait 1", "show");
			}
			finally
			{
				server.Server.AppVersion = "1.0.0";
			}
			Assert.Contains("scene: Login", output);
			Assert.Contains("> open url https://play.google.com/store/apps/details?id=", output);
		}
	}
}
