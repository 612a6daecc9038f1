/*
 * Tests Main and its menu end to end. Each test makes a player by running the host, and sometimes
 * edits PlayerPrefs between runs. It then replays clicks and waits, and checks what the host
 * printed. The output is split on "scene: ", so element 0 is the text before the first show and
 * elements 1, 2 and so on hold each show in turn. Some tests write their own server state.json and
 * start a private server, then reach it through HostWith. Others shift the shared server's dates
 * with DayOffset and reset it to 0 in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("game")]
public class MainMenuTests
{
	/// <summary>
	/// Neither list has the nickname steps, so both need a player who already has one. Start clicks
	/// _closeButton on Main; ToMenu clicks BtnMenu instead and waits 10 seconds.
	/// </summary>
	static readonly string[] Start = { "wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 15", "click _closeButton", "wait 1" };
	static readonly string[] ToMenu = { "wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 15", "click BtnMenu", "wait 10" };

	readonly ServerFixture server;

	public MainMenuTests(ServerFixture server)
	{
		this.server = server;
	}

	/// <summary>A new player at Main with the tutorial behind them (the puzzle's tutorial is played elsewhere).</summary>
	static void NewPlayer(DataFolder data, string nickname)
	{
		data.Host(DataFolder.ToMain(nickname));
		// Pref is called for its side effect: it points GAME_DATA at this folder and resets
		// Player, so PlayerPrefs holds what the host saved before the flag below is added and
		// saved back.
		data.Pref("__User_ID__");
		PlayerPrefs.SetInt("__TestGlobalData__IsTutorialFin__", 1);
		PlayerPrefs.Save();
	}

	static void NoLives(DataFolder data)
	{
		data.Pref("__User_ID__");
		// Full recovery is set an hour ahead in local time, in the format written here; the life
		// tests expect this to show as zero lives. The Pref call above reloads the file first, as
		// in NewPlayer.
		PlayerPrefs.SetString("__LifeRepositories__full_recover_time__", DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"));
		PlayerPrefs.Save();
	}

	[Fact]
	public void Main_switches_the_friend_and_all_player_rankings_and_ItemGetBtn_goes_to_the_Shop()
	{
		using (var data = new DataFolder())
		{
			NewPlayer(data, "らんく");
			// Screens 1 to 3 come after the player ranking, after the friend ranking and after the
			// OK on the dialog that ItemGetBtn opens.
			string[] screens = data.Host(DataFolder.Then(Start, new[] { "click PlayerBtn", "show", "click FriendBtn", "show",
				"click ItemGetBtn", "wait 1", "click DialogS_OC(Clone)/_okButton", "wait 20", "show" })).Split("scene: ");
			Assert.Contains("RankingList/PlayerList/Lists/RankingListItem/NameLabel: ", screens[1]);
			Assert.DoesNotContain("RankingList/FriendList/Lists", screens[1]);
			// In the friend ranking only this player's own name is checked, since a new player has
			// no friends.
			Assert.Contains("RankingList/FriendList/Lists/RankingListItem/NameLabel: らんく", screens[2]);
			Assert.DoesNotContain("RankingList/PlayerList/Lists", screens[2]);
			Assert.StartsWith("Shop", screens[3]);
		}
	}

	[Fact]
	public void Dragging_the_all_player_ranking_to_its_end_loads_its_next_page()
	{
		// The private state holds 15 users, IDs 100000010 to 100000024, all logged in today. Each
		// scores 100 minus its number, so user10 scores 90 and user24 scores 76.
		string state = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(state);
		string today = DateTime.Today.ToString("yyyy-MM-dd");
		File.WriteAllText(Path.Combine(state, "state.json"), "{\"Anchor\": \"" + today + "\", \"Users\": {" + string.Join(", ", Enumerable.Range(10, 15).Select(n =>
			"\"1000000" + n + "\": {\"Id\": \"1000000" + n + "\", \"Nickname\": \"user" + n + "\", \"MatsuStatus\": 1, \"LastLogin\": \"" + today + "\", \"Score\": " + (100 - n) + "}")) + "}}");
		var own = GameServer.Start(0, state);
		try
		{
			using (var data = new DataFolder())
			{
				// These prefs are saved before the host starts, so it logs in as user10 with the
				// nickname and tutorial flags already set.
				PlayerPrefs.SetString("__User_ID__", "100000010");
				PlayerPrefs.SetInt("__Setup_Nickname__", 1);
				PlayerPrefs.SetInt("__TestGlobalData__IsTutorialFin__", 1);
				PlayerPrefs.Save();
				string[] screens = data.HostWith("http://127.0.0.1:" + own.Port, DataFolder.Then(Start, new[] { "click PlayerBtn", "wait 2", "show",
					"drag PlayerDragScroll RankingListItem", "wait 2", "show" })).Split("scene: ");
				// The asserts expect the first page to end at user19, the tenth by score, and
				// user24 to appear only after the drag.
				Assert.Contains("NameLabel: user19", screens[1]);
				Assert.DoesNotContain("NameLabel: user20", screens[1]);
				Assert.Contains("PlayerList/Lists/RankingListItem/NameLabel: user24", screens[2]);
			}
		}
		finally
		{
			// The private server is stopped and its folder removed here, so this happens even when
			// an assert fails.
			own.Stop();
			try { Directory.Delete(state, true); } catch (IOException) { }
		}
	}

	[Fact]
	public void A_present_received_lands_in_the_item_counts_a_life_item_gives_a_life_and_an_item_chosen_is_held_and_shown_as_chosen()
	{
		using (var data = new DataFolder())
		{
			NewPlayer(data, "ぷれぜ");
			NoLives(data);
			// Screens 1 to 3 follow receiving the post's presents, using a life item from the
			// no-life dialog, and choosing SCORE_POINT_UP and then EXTEND_FEVER_TIME in the item
			// selection.
			string[] screens = data.Host(DataFolder.Then(ToMenu, new[] { "click PostBtn", "wait 3", "click ConfirmationBtn", "wait 2", "click ReceiveBtn", "wait 3", "show",
				"click DialogS_OK(Clone)/_okButton", "wait 1", "click BtnMain", "wait 15", "click _closeButton", "wait 1",
				"click PlayBtn", "wait 2", "click _noLifeDialogObj/BtnLife", "wait 2", "click DialogS_OC(Clone)/_okButton", "wait 2", "show",
				"click DialogS_OK(Clone)/_okButton", "wait 1",
				"click PlayBtn", "wait 2", "click SCORE_POINT_UP", "wait 1", "click EXTEND_FEVER_TIME", "wait 1", "show" })).Split("scene: ");
			Assert.Contains("DialogS_OK(Clone)/_labelBody: Score up x3\\nTime extension x2\\nLife x1", screens[1]);
			Assert.DoesNotContain("PostListItem", screens[1]);
			Assert.Contains("\"count\":3", data.Pref("__ItemDataRepositories__item_info_2"));
			Assert.Contains("ライフが1つ回復しました。", screens[2]);
			Assert.Contains("_lifeLabel: 1", screens[2]);
			// Score up shows ×2 after one of the three received is chosen, and time extension
			// keeps the two received. Fever extension was never received, so it brings the prompt
			// to go to the Shop.
			Assert.Contains("SCORE_POINT_UP/Thumbnail: [01_item_icon_a_on]", screens[3]);
			Assert.Contains("SCORE_POINT_UP/Numbers: ×2", screens[3]);
			Assert.Contains("EXTEND_TIME/Numbers: ×2", screens[3]);
			Assert.Contains("フィーバー延長を持っていません。\\nショップへ移動しますか？", screens[3]);
		}
	}

	[Fact]
	public void With_no_lives_the_no_life_dialog_opens_one_matsu_fills_the_lives_and_at_full_lives_the_header_offers_the_Shop()
	{
		using (var data = new DataFolder())
		{
			NewPlayer(data, "らいふ");
			NoLives(data);
			// Screens 1 to 4 follow PlayBtn with no lives, the refill paid with matsu, the
			// header's life button at full lives, and the OK that leads to the Shop.
			string[] screens = data.Host(DataFolder.Then(Start, new[] { "click PlayBtn", "wait 2", "show", "click _noLifeDialogObj/BtnMatsu", "wait 2",
				"click DialogS_OC(Clone)/_okButton", "wait 3", "click DialogS_OK(Clone)/_okButton", "wait 3", "show",
				"click headerObject/BtnLife", "wait 1", "show", "click DialogS_OC(Clone)/_okButton", "wait 20", "show" })).Split("scene: ");
			Assert.Contains("_lifeLabel: 0", screens[1]);
			Assert.DoesNotContain("Panel_ItemSelect", screens[1]);
			Assert.Contains("_lifeLabel: 6", screens[2]);
			// [^}]* keeps the match inside one user's JSON object, so MatsuFree 9 must belong to
			// this nickname.
			Assert.Matches("\"Nickname\": \"らいふ\",[^}]*\"MatsuFree\": 9,", File.ReadAllText(Path.Combine(server.State, "state.json")));
			Assert.Contains("ライフが満タンです。", screens[3]);
			Assert.StartsWith("Shop", screens[4]);
		}
	}

	[Fact]
	public void The_event_view_shows_its_points_its_rankings_and_its_rules_and_after_the_event_the_off_button_says_so()
	{
		using (var data = new DataFolder())
		{
			NewPlayer(data, "いべん");
			string output = data.Host(DataFolder.Then(Start, new[] { "click EventBtn", "wait 2", "show", "click HightScoreListBtn", "wait 2",
				"click PastRankingBtn", "wait 2", "show", "click EventRuleBtn" }));
			string[] screens = output.Split("scene: ");
			Assert.Contains("_eventViewObj/PointList/List/Grid/EventPointListItem/ItemLabel: タイム延長x3", screens[1]);
			Assert.Contains("ScoreAttackPastRankingDialog(Clone)/_contentRoot/MyRankingData/RankLabel: 未参加", screens[2]);
			// The rules page is not a scene, so its line is searched for in the whole output
			// rather than in one screen.
			Assert.Contains("> show web view http://app-info.puzzle-app.example/event/details/", output);
			try
			{
				// With DayOffset at 30 the test expects the event to be over. The run clicks
				// through a login bonus before Main, and the finally block sets the offset back so
				// later tests in the collection see today's date.
				server.Server.DayOffset = 30;
				output = data.Host("wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 10", "click LoginBonusItem0", "wait 7",
					"click TouchText", "wait 15", "click EventOffBtn", "wait 1", "show");
			}
			finally
			{
				server.Server.DayOffset = 0;
			}
			Assert.Contains("次回イベント開催までおまちください。", output);
		}
	}

	[Fact]
	public void In_the_special_event_s_period_Main_opens_the_special_event_view_with_its_rewards_and_event_character_skill()
	{
		using (var data = new DataFolder())
		{
			string output;
			try
			{
				// The offset is set before NewPlayer, so the user is created and plays at 15 days
				// on, which the test expects to fall within the special event.
				server.Server.DayOffset = 15;
				NewPlayer(data, "すぺし");
				output = data.Host("wait 40", "click BtnMatsuClose", "wait 2", "click StartButton", "wait 15", "show",
					"click SpecialEventRankingDialog(Clone)/_closeButton", "wait 1", "click EventBtn", "wait 2", "click PointListBtn", "wait 1", "show");
			}
			finally
			{
				server.Server.DayOffset = 0;
			}
			string[] screens = output.Split("scene: ");
			Assert.Contains("OsomatsuDetails/Skill2Label: スペシャルイベントポイント20%アップ", screens[1]);
			Assert.Contains("SpecialEventRankingDialog(Clone)/_contentRoot/RemunerationLabel: TOP1の方には、「松x20」をプレゼント！", screens[1]);
			Assert.Contains("_specialEventViewObj/PointList/List/Grid/EventPointListItem/ItemLabel: スコアアップx3", screens[2]);
			// No output line may begin with "! ".
			Assert.DoesNotContain("\n! ", output);
		}
	}

	[Fact]
	public void The_menu_opens_its_notice_and_help_pages_BGM_off_stays_off_after_a_restart_and_the_ticket_button_changes_scene()
	{
		using (var data = new DataFolder())
		{
			NewPlayer(data, "おぷし");
			// The notice and help buttons only print the page they would open. BGM is switched off
			// in this run and checked after the second run.
			string output = data.Host(DataFolder.Then(ToMenu, new[] { "click NoticeBtn", "click HelpBtn", "click OptionBtn", "wait 2", "click BgmOffBtn", "wait 1" }));
			Assert.Contains("> show web view http://app-info.puzzle-app.example/info/index_android.html", output);
			Assert.Contains("> show web view http://app-info.puzzle-app.example/help/", output);
			output = data.Host(DataFolder.Then(ToMenu, new[] { "click OptionBtn", "wait 2", "click DialogRoot/WindowBase/Camera/ContentRoot/BackBtn", "wait 2",
				"click TicketCharaBtn", "wait 20", "show" }));
			Assert.Contains("scene: TicketCharacter", output);
			// Both values are read after the host runs have ended: BGM is stored as 0 after
			// BgmOffBtn, and SE keeps 1.
			Assert.Equal("0", data.Pref("__OptionRepositories__BGM__"));
			Assert.Equal("1", data.Pref("__OptionRepositories__SE__"));
		}
	}

	[Fact]
	public void A_friend_request_by_id_is_approved_by_the_other_user_both_list_the_friend_who_can_be_removed_and_an_unknown_id_is_not_found()
	{
		using (var first = new DataFolder())
		using (var second = new DataFolder())
		{
			// second is made first, so its ID is known when first sends its request.
			NewPlayer(second, "ふたり");
			string id = second.Pref("__User_ID__");
			NewPlayer(first, "ひとり");
			// 12345 is an ID the test expects not to exist. IdCopyBtn is expected to print first's
			// own ID as copied text, and then a request goes to second's ID.
			string output = first.Host(DataFolder.Then(ToMenu, new[] { "click IdFriendBtn", "wait 2", "type Input 12345", "click PetitionBtn", "wait 2", "show",
				"click DialogS_OK(Clone)/_okButton", "wait 1", "click IdCopyBtn", "wait 1", "click DialogS_OK(Clone)/_okButton", "wait 1",
				"type Input " + id, "click PetitionBtn", "wait 2", "click Panel_FriendDetial/OKBtn", "wait 3", "show",
				"click DialogS_OK(Clone)/_okButton", "wait 1", "click FriendBtn", "wait 3", "click FriendRequestBtn", "wait 1", "show" }));
			Assert.Contains("> copy text " + first.Pref("__User_ID__"), output);
			string[] screens = output.Split("scene: ");
			Assert.Contains("このIDのフレンドは存在しません。", screens[1]);
			Assert.Contains("ふたりさんに\\nフレンド申請を送りました", screens[2]);
			Assert.Contains("FriendPetition/Lists/FriendListItem/NameLabel: ふたり", screens[3]);

			// second approves the request from its post and then finds first in its friend list.
			screens = second.Host(DataFolder.Then(ToMenu, new[] { "click PostBtn", "wait 3", "click ConfirmationBtn", "wait 2", "click ApprovalBtn", "wait 3", "show",
				"click DialogS_OK(Clone)/_okButton", "wait 1", "click FriendBtn", "wait 3", "show" })).Split("scene: ");
			Assert.Contains("ひとりさんと\\nフレンドになりました。", screens[1]);
			Assert.Contains("FriendList/Lists/FriendListItem/NameLabel: ひとり", screens[2]);

			// In a third run, first lists second as a friend and removes it; after that no friend
			// list item is left.
			output = first.Host(DataFolder.Then(ToMenu, new[] { "click FriendBtn", "wait 3", "show",
				"click FriendList/Lists/FriendListItem/RemoveBtn", "wait 2", "click Panel_FriendDetial/OKBtn", "wait 3", "show" }));
			Assert.Contains("FriendList/Lists/FriendListItem/NameLabel: ふたり", output.Split("scene: ")[1]);
			Assert.Contains("フレンドを解除しました。", output.Split("scene: ")[2]);
			Assert.DoesNotContain("FriendListItem", output.Split("scene: ")[2]);
		}
	}

	[Fact]
	public void The_data_is_downloaded_again_and_the_contact_mail_carries_the_user_id()
	{
		using (var data = new DataFolder())
		{
			NewPlayer(data, "めーる");
			// The wait of 90 seconds gives the repeated data download time to finish before show.
			string output = data.Host(DataFolder.Then(ToMenu, new[] { "click OptionBtn", "wait 2", "click DataBtn", "wait 2", "click OkBtn", "wait 90", "show",
				"click DialogL_OK(Clone)/_okButton", "wait 1", "click ContactBtn", "wait 2", "click InfoBtn", "wait 1" }));
			Assert.Contains("DialogL_OK(Clone)/_labelBody: データの更新が\\n完了しました。", output);
			Assert.Contains("> start activity", output);
			Assert.Contains("mailto:support@mail.example", output);
			// The contact mail is checked by its printed text, which must hold the user ID saved
			// in PlayerPrefs.
			Assert.Contains("■ユーザーID:" + data.Pref("__User_ID__"), output);
		}
	}

	[Fact]
	public void A_request_from_a_full_friend_list_is_refused_and_too_few_matsu_open_the_matsu_purchase()
	{
		string state = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(state);
		string today = DateTime.Today.ToString("yyyy-MM-dd");
		// The private state gives user1 five friends, users 2 to 6, each listing user1 back; user7
		// has no friends. No matsu field is written, and the matsu purchase later shows 0.
		string User(int n, string friends) => "\"10000000" + n + "\": {\"Id\": \"10000000" + n + "\", \"Nickname\": \"user" + n + "\", \"MatsuStatus\": 1, \"LastLogin\": \"" + today + "\", \"Friends\": [" + friends + "]}";
		string full = string.Join(", ", Enumerable.Range(2, 5).Select(n => "\"10000000" + n + "\""));
		File.WriteAllText(Path.Combine(state, "state.json"), "{\"Anchor\": \"" + today + "\", \"Users\": {" + User(1, full) + ", " +
			string.Join(", ", Enumerable.Range(2, 6).Select(n => User(n, n < 7 ? "\"100000001\"" : ""))) + "}}");
		var own = GameServer.Start(0, state);
		try
		{
			using (var data = new DataFolder())
			{
				PlayerPrefs.SetString("__User_ID__", "100000001");
				PlayerPrefs.SetInt("__Setup_Nickname__", 1);
				PlayerPrefs.SetInt("__TestGlobalData__IsTutorialFin__", 1);
				PlayerPrefs.SetString("__LifeRepositories__full_recover_time__", DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"));
				PlayerPrefs.Save();
				// Screens 1 to 3 follow the shortage prompt when recovering a life, the matsu
				// purchase after accepting it, and the refusal of a request to user7 because
				// user1's list is full.
				string[] screens = data.HostWith("http://127.0.0.1:" + own.Port, DataFolder.Then(Start, new[] { "click headerObject/BtnLife", "wait 2", "click RecoverLifeDialog(Clone)/_selectButton", "wait 2",
					"click DialogS_OC(Clone)/_okButton", "wait 2", "show", "click DialogS_OC(Clone)/_okButton", "wait 3", "show",
					"click BtnMenu", "wait 10", "click IdFriendBtn", "wait 2", "type Input 100000007", "click PetitionBtn", "wait 2",
					"click Panel_FriendDetial/OKBtn", "wait 3", "show" })).Split("scene: ");
				Assert.Contains("松が不足しています。\\n購入しますか？", screens[1]);
				Assert.Contains("TxtMyMatsu: 松所持数: 0", screens[2]);
				Assert.Contains("あなたのフレンド数は上限に達しています\\nこれ以上申請を行う事はできません", screens[3]);
			}
		}
		finally
		{
			own.Stop();
			try { Directory.Delete(state, true); } catch (IOException) { }
		}
	}
}
