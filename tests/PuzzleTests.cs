// Tests of the puzzle, played through the host's own commands (Program.Execute) from a new player's start, each on a
// fresh copy of the program loaded apart in this process (the game keeps static state, as a process does). The board
// is random, so a test first colours the pieces through their own code (no line stands, then the cells it needs) and
// drags as a user does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

/// <summary>
/// Every test here is in the "game" collection, so xUnit runs them one at a time. That matters
/// because Copy.Run swaps the process-wide Console.Out, and the fixture's server and its state are
/// shared by all the tests.
/// </summary>
[Collection("game")]
public class PuzzleTests
{
	readonly ServerFixture server;

	public PuzzleTests(ServerFixture server)
	{
		this.server = server;
	}

	/// <summary>A copy of the engine stand-in, the game and the host, started as the host starts them.</summary>
	sealed class Copy : AssemblyLoadContext
	{
		/// <summary>
		/// These are the three assemblies as loaded into this context. Their static fields belong
		/// to this copy alone, so each new Copy starts the game from scratch.
		/// </summary>
		readonly Assembly host, game, stubs;

		public Copy()
		{
			host = LoadFromAssemblyName(new AssemblyName("Host"));
			game = LoadFromAssemblyName(new AssemblyName("Game"));
			stubs = LoadFromAssemblyName(new AssemblyName("Stubs"));
			// Inside this scope, reflection by name resolves into this context instead of the
			// default one. This lets the stub install, the scene registration and the Login load
			// find this copy's types, and they run in that order.
			using (EnterContextualReflection())
			{
				stubs.GetType("Natives").GetMethod("Install").Invoke(null, new object[] { game });
				host.GetType("Scenes").GetMethod("Register").Invoke(null, null);
				Static("UnityEngine.Player", "LoadScene", "Login");
			}
		}

		/// <summary>
		/// Only Host, Game, Stubs and LitJSON (in any letter case) are loaded from the test's
		/// output folder into this context. Returning null for any other name lets the default
		/// context supply it, so framework and test types stay shared with the test code.
		/// </summary>
		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return new[] { "Host", "Game", "Stubs", "LitJSON" }.Contains(name.Name, StringComparer.OrdinalIgnoreCase) ? LoadFromAssemblyPath(path) : null;
		}

		/// <summary>
		/// The type is looked up in the game first and then in the stubs, so a name found in both
		/// resolves to the game's. The overload is picked by the runtime types of args, so no
		/// argument may be null. For example, Static("UnityEngine.GameObject", "Find",
		/// "ShuffleTelop(Clone)") binds to Find(string).
		/// </summary>
		public object Static(string type, string method, params object[] args)
		{
			Type t = game.GetType(type) ?? stubs.GetType(type);
			return t.GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(null, args);
		}

		/// <summary>Runs host commands; returns what they printed.</summary>
		public string Run(params string[] commands)
		{
			// Output from the whole batch is collected here. Console.Out is restored in finally
			// even when a command throws, so later output does not keep going into this writer.
			var output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			// Commands run one at a time, in order, through the host's static
			// Program.Execute(string). An exception from one command stops the rest and reaches
			// the caller wrapped in a TargetInvocationException.
			try { foreach (string command in commands) host.GetType("Program").GetMethod("Execute").Invoke(null, new object[] { command }); }
			finally { Console.SetOut(console); }
			return output.ToString();
		}

		public dynamic Find(string type) { return Static("UnityEngine.Object", "FindObjectOfType", game.GetType(type)); }

		/// <summary>The exceptions the project's code threw in messages, coroutines and callbacks.</summary>
		public IList Errors() { return (IList)stubs.GetType("UnityEngine.Player").GetField("Errors").GetValue(null); }

		/// <summary>
		/// Closes the game's Singleton`1 over the named type and reads its static Instance, for
		/// example Singleton&lt;PazzleResultManager&gt;.Instance. Returning dynamic lets the tests
		/// read and set its private-looking fields directly.
		/// </summary>
		public dynamic Singleton(string type) { return game.GetType("Singleton`1").MakeGenericType(game.GetType(type)).GetProperty("Instance").GetValue(null); }

		/// <summary>The board's pieces by index.</summary>
		public object[] Pieces()
		{
			object board = Find("PazzleManager");
			// The board's private pieces list is copied into a new array, so the result is a
			// snapshot. Later clears and falls do not change it, and the before/after identity
			// checks depend on that.
			return ((IList)board.GetType().GetField("pieces", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board)).Cast<object>().ToArray();
		}

		/// <summary>Colours the 7x7 board so that no line stands (colour (x + 2y) mod 6 + 1) and one move is left on the right
		/// (41 down to 34 makes a line of 1, so the board is not shuffled), then the given cells.</summary>
		public object[] Colour(params (int index, int colour)[] cells)
		{
			object[] pieces = Pieces();
			// Cell i has x = i % 7 and y = i / 7. Neighbours in a row differ by 1 and neighbours
			// in a column by 2 (mod 6), so no two equal colours touch in the pattern. For example,
			// cell 9 (x 2, y 1) gets (2 + 2) % 6 + 1 = 5, and cell 2 gets 3. Cells 33 and 41 are
			// set to 1: since 32 is already 1, moving 41 up into 34 would make 32, 33 and 34 one
			// colour.
			var colours = Enumerable.Range(0, pieces.Length).Select(i => i == 33 || i == 41 ? 1 : (i % 7 + 2 * (i / 7)) % 6 + 1).ToArray();
			// The caller's cells are applied after the pattern is built, so they override it,
			// including at 33 and 41.
			foreach (var (index, colour) in cells) colours[index] = colour;
			// Every piece, special ones included, is recoloured and renamed to index_colour. For
			// example, cell 2 of the pattern becomes 2_3, so the drag commands can name cells by
			// where they are now.
			for (int i = 0; i < pieces.Length; i++)
			{
				((dynamic)pieces[i]).ChangePieceAtrribute(colours[i]);
				((dynamic)pieces[i]).SetPieceName(i);
			}
			return pieces;
		}
	}

	/// <summary>From the start to a normal puzzle's board: the tutorial's puzzle skipped, Main's play button, item
	/// select's GoPazzleBtn, the cut-in tapped away.</summary>
	static Copy ToBoard(string nickname)
	{
		var copy = new Copy();
		copy.Run(DataFolder.ToMain(nickname));
		// The first PlayBtn in Main leads to the tutorial's puzzle, which is skipped and
		// confirmed. Back in Main, PlayBtn and then GoPazzleBtn reach a normal board, and the
		// cut-in there is tapped twice.
		copy.Run("click _closeButton", "wait 1", "click PlayBtn", "wait 10", "click TutorialSkipButton", "wait 1", "click _okButton", "wait 10",
			"click _closeButton", "wait 1", "click PlayBtn", "wait 1", "click GoPazzleBtn", "wait 10", "click Skill_ItemCutIn", "wait 3", "click Skill_ItemCutIn", "wait 5");
		Assert.Contains("scene: Pazzle", copy.Run("show"));
		return copy;
	}

	/// <summary>The server's state of the player of the given nickname.</summary>
	System.Text.Json.JsonElement User(string nickname)
	{
		// state.json is read afresh on each call, so the result is whatever the server has written
		// by then.
		var state = System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(server.State, "state.json")));
		// Single throws when no user, or more than one, has this nickname, so each test's nickname
		// must be unique in the state.
		return state.RootElement.GetProperty("Users").EnumerateObject().Select(u => u.Value).Single(u => u.GetProperty("Nickname").GetString() == nickname);
	}

	/// <summary>True once the piece's object is destroyed (an engine object then compares equal to null).</summary>
	static bool Gone(dynamic piece) { return piece == null; }

	[Fact]
	public void A_new_player_plays_the_tutorial_board_through_its_steps_and_goes_back_to_Main()
	{
		using (new DataFolder())
		{
			var game = new Copy();
			game.Run(DataFolder.ToMain("Guided"));
			game.Run("click _closeButton", "wait 1", "click PlayBtn", "wait 10", "click 24_3", "wait 3");
			// Names are read from the board at the moment of each call, because cells are refilled
			// and renamed between steps.
			string Name(int index) { return ((dynamic)game.Pieces()[index]).name; }
			string Drag(int from, int to) { return game.Run("drag " + Name(from) + " " + Name(to), "wait 5", "show"); }
			string Tap(int index, int seconds) { return game.Run("click " + Name(index), "wait " + seconds, "show"); }
			Drag(17, 24);
			// The show output lists each special piece by its name followed by its type in
			// brackets.
			Assert.Contains("24_6(BeamPiece)", Drag(31, 32));
			Drag(24, 31);
			Assert.Contains("24_Impact(ImpactPiece)", Drag(24, 31));
			Tap(24, 8);
			Assert.Contains("24_4(ATFieldPiece)", Drag(23, 24));
			Assert.DoesNotContain("Piece)", Drag(17, 24));
			Assert.Contains("0_DividePiece(DividePiece)", Tap(10, 3));
			Tap(0, 6);
			// This snapshot is taken before the drag so the cleared pieces can be checked by
			// identity afterwards.
			object[] twoColours = game.Pieces();
			Drag(24, 31);
			Assert.True(Gone(twoColours[30]) && Gone(twoColours[31]) && Gone(twoColours[32]));
			Assert.Contains("0_SecondImpactPiece(SecondImpactPiece)", Tap(10, 3));
			object[] beforeImpact = game.Pieces();
			Tap(0, 8);
			// Every piece that was on the board before the second impact was tapped must now be
			// destroyed.
			Assert.All(beforeImpact, piece => Assert.True(Gone(piece)));
			Tap(10, 4);
			Assert.Contains("scene: Main", Tap(10, 10));
			Assert.Contains("scene: Pazzle", game.Run("click PlayBtn", "wait 1", "click GoPazzleBtn", "wait 10", "show"));
			// No exception may have been collected by the stubs during the whole run.
			Assert.Empty(game.Errors());
		}
	}

	[Fact]
	public void A_drag_that_makes_a_line_of_three_clears_it_the_pieces_above_fall_and_new_ones_fill_the_top()
	{
		using (new DataFolder())
		{
			Copy game = ToBoard("Three");
			object[] before = game.Colour((1, 1), (9, 1));
			string output = game.Run("drag 9_1 2_3", "wait 3", "show");
			object[] after = game.Pieces();
			// Row 0 is the bottom row, and each cleared cell takes the piece from 7 cells up. So 7
			// and 8 fall into 0 and 1, and the old piece 2, swapped up to 9, falls back to 2.
			Assert.True(Gone(before[0]) && Gone(before[1]));
			Assert.Same(before[7], after[0]);
			Assert.Same(before[8], after[1]);
			Assert.Same(before[2], after[2]);
			Assert.Equal(49, after.Count(p => !Gone(p)));
			// The top row's first three cells, 42 to 44, hold new objects that were not on the old
			// board.
			Assert.DoesNotContain(after.Skip(42).Take(3), before.Contains);
			Assert.Matches("scoreLabel: [1-9]", output);
		}
	}

	[Fact]
	public void A_line_of_four_leaves_a_beam_piece_that_clears_its_column_when_it_is_in_a_line()
	{
		using (new DataFolder())
		{
			Copy game = ToBoard("Four");
			// After the swap, cells 0 to 3 of row 0 are all 1, a line of four. The beam is left at
			// cell 2, where the drag ended.
			game.Colour((1, 1), (3, 1), (9, 1));
			string output = game.Run("drag 9_1 2_3", "wait 3", "show");
			object[] beamed = game.Pieces();
			Assert.Equal("BeamPiece", beamed[2].GetType().Name);
			Assert.Contains("2_1(BeamPiece)", output);
			// Only three cells are recoloured and renamed: 3 and 11 to 1, and 4 to 5. Dragging 11
			// down onto 4 then puts 3 and 4 in a line with the beam at 2.
			foreach (var (index, colour) in new[] { (3, 1), (4, 5), (11, 1) })
			{
				((dynamic)beamed[index]).ChangePieceAtrribute(colour);
				((dynamic)beamed[index]).SetPieceName(index);
			}
			game.Run("drag 11_1 4_5", "wait 5");
			// Column 2 is cells 2 + 7 × row, that is 2, 9, and so on up to 44.
			Assert.All(Enumerable.Range(0, 7), row => Assert.True(Gone(beamed[2 + 7 * row])));
			Assert.Equal(49, game.Pieces().Count(p => !Gone(p)));
		}
	}

	[Fact]
	public void A_drag_that_makes_no_line_swaps_back()
	{
		using (new DataFolder())
		{
			Copy game = ToBoard("Back");
			object[] before = game.Colour();
			// After this swap, row 0 would read 2, 1, 3, and the cells above 0 and 1 are 3 and 4.
			// No line forms, so the pieces go back.
			string output = game.Run("drag 0_1 1_2", "wait 3", "show");
			// Assert.Equal compares the arrays element by element, so each piece must be the same
			// object in the same cell as before.
			Assert.Equal(before, game.Pieces());
			Assert.Contains("board row 0: 0_1 1_2 2_3", output);
			Assert.DoesNotContain("scoreLabel", output);
		}
	}

	[Fact]
	public void At_time_up_the_last_bonus_fires_the_beams_and_the_impact_left_and_the_result_is_worked_out_sent_shown_and_Main_shows_the_new_rank_and_matsu()
	{
		using (new DataFolder())
		{
			Copy game = ToBoard("Known");
			game.Colour((1, 1), (3, 1), (9, 1));
			// 1000 points are added before play, so the played score checked below must lie
			// between 1012 and 1100.
			game.Find("ScoreManager").Add(1000, 1);
			game.Singleton("PazzleResultManager")._userExperienceBefore = 95; // as for a player with 95 exp from earlier plays
			game.Run("drag 9_1 2_3", "wait 3");
			// Cell 21 is already 1 in the pattern. So 30_1 dropped into 23 makes cells 21 to 25
			// one colour, a line of five, which leaves the impact piece at 23.
			game.Colour((22, 1), (24, 1), (25, 1), (30, 1));
			game.Run("drag 30_1 23_3", "wait 3");
			// Cells 42 and 37 are 1 in the pattern. Dragging 37_1 down to 44 makes 42 to 45 a line
			// of four, leaving a second beam at 44.
			game.Colour((43, 1), (45, 1));
			game.Run("drag 37_1 44_3", "wait 3");
			object[] left = game.Pieces();
			int played = game.Find("ScoreManager").Score;
			// These waits run out the play time and let the final bonus and the result screen
			// finish.
			string result = game.Run("wait 67", "wait 20", "show");
			// The expected result adds 5 percent, truncated to a whole number. For example, 1,234
			// gives 1234 × 5 / 100 = 61.7, so 61, for a total of 1,295.
			int score = game.Find("ScoreManager").Score, total = score + (int)(score * 5 / 100f);
			dynamic values = game.Singleton("PazzleResultManager");
			Assert.Equal(new[] { "BeamPiece", "ImpactPiece", "BeamPiece" }, new[] { 2, 23, 44 }.Select(i => left[i].GetType().Name));
			Assert.InRange(played, 1012, 1100);
			Assert.True(score > played);
			Assert.DoesNotContain(game.Pieces(), p => p.GetType().Name == "BeamPiece" || p.GetType().Name == "ImpactPiece");
			Assert.Equal(score, (int)values._baseScore);
			Assert.Equal(0, values._rankBonus);
			Assert.Equal(5, values._oshimatsuBonus);
			Assert.Equal(total, values._resultScore);
			// The 95 exp set before play becomes 105, which reaches rank 2; the server's record
			// checked below must agree.
			Assert.Equal(105, values._userExperienceTotalAfter);
			Assert.Equal(2, values._userRankAfter);
			Assert.Equal(1, values._userGetMatsuCountAfter);
			Assert.Contains("TotalScore/TotalScore_Math: " + total.ToString("#,0"), result);
			Assert.Equal(105, User("Known").GetProperty("Exp").GetInt32());
			Assert.Equal(2, User("Known").GetProperty("Level").GetInt32());
			Assert.Equal(11, User("Known").GetProperty("MatsuFree").GetInt32());
			Assert.Equal(total, User("Known").GetProperty("Score").GetInt32());
			// The first BtnChangeMap click shows the rank change, and the second leaves for Main.
			Assert.Contains("Rank: 1 → 2", game.Run("click BtnChangeMap", "wait 5", "show"));
			string main = game.Run("click BtnChangeMap", "wait 15", "show");
			Assert.Contains("scene: Main", main);
			Assert.Contains("_rankLabel: 2", main);
			Assert.Contains("_matsuLabel: 11", main);
			Assert.Contains("ScoreLabel: " + total.ToString("#,0"), main);
		}
	}

	[Fact]
	public void A_refused_result_offers_retry_and_discard_and_discard_goes_to_Main_with_nothing_kept()
	{
		using (new DataFolder())
		{
			Copy game = ToBoard("Refused");
			game.Colour((1, 1), (9, 1));
			// Results are refused only while this flag is set. The finally block clears it because
			// the fixture's server is shared with the other tests.
			server.Server.RefuseResults = true;
			try
			{
				game.Run("drag 9_1 2_3", "wait 70");
				string refused = game.Run("wait 10", "show");
				// _okButton retries the send and is refused again; _cancelButton then discards the
				// result.
				string again = game.Run("click _okButton", "wait 5", "show");
				string main = game.Run("click _cancelButton", "wait 15", "show");
				Assert.Contains("通信に失敗しました", refused);
				Assert.Contains("通信に失敗しました", again);
				Assert.Contains("scene: Main", main);
				Assert.Equal(0, User("Refused").GetProperty("Score").GetInt32());
				Assert.Equal(0, User("Refused").GetProperty("Exp").GetInt32());
			}
			finally
			{
				server.Server.RefuseResults = false;
			}
		}
	}

	[Fact]
	public void An_AT_field_piece_made_by_an_L_of_five_and_swapped_with_a_beam_clears_the_row_and_the_column()
	{
		using (new DataFolder())
		{
			Copy game = ToBoard("Field");
			// Swapping 1 and 8 puts colour 1 at 8. With 9 and 10 it forms a row of three, and with
			// 15 and 22 a column of three: an L of five with its corner at 8. Cell 11 is 1 in the
			// pattern, so it is set to 5 to keep the row at three.
			game.Colour((1, 1), (9, 1), (10, 1), (11, 5), (15, 1), (22, 1));
			game.Run("drag 1_1 8_4", "wait 3");
			// In the pattern, 15 is 6, 22 is 2 and 17 is already 2. With 14 and 16 set to 2,
			// dragging 22_2 down onto 15 makes 14 to 17 a line of four, leaving a beam at 15.
			game.Colour((14, 2), (16, 2));
			game.Run("drag 22_2 15_6", "wait 3");
			object[] before = game.Pieces();
			Assert.Equal("ATFieldPiece", before[8].GetType().Name);
			Assert.Equal("BeamPiece", before[15].GetType().Name);
			game.Run("drag 8_4 15_2", "wait 5");
			// Row 2 is cells 14 to 20, and column 1 is 1, 8, and so on up to 43.
			Assert.All(Enumerable.Range(14, 7).Concat(Enumerable.Range(0, 7).Select(row => 1 + 7 * row)), i => Assert.True(Gone(before[i])));
			Assert.Equal(49, game.Pieces().Count(p => !Gone(p)));
		}
	}

	[Fact]
	public void Two_AT_field_pieces_swapped_clear_the_cells_around_them_and_the_board_refills()
	{
		using (new DataFolder())
		{
			Copy game = ToBoard("Fields");
			game.Colour((1, 1), (9, 1), (10, 1), (11, 5), (15, 1), (22, 1));
			game.Run("drag 1_1 8_4", "wait 3");
			// With 14, 16, 22 and 29 set to 2 and 17 already 2, swapping 14 into 15 makes 15 to 17
			// a row and 15, 22, 29 a column. That is a second L of five, with its AT field at 15.
			game.Colour((14, 2), (16, 2), (22, 2), (29, 2));
			game.Run("drag 14_2 15_6", "wait 3");
			object[] before = game.Pieces();
			Assert.Equal("ATFieldPiece", before[8].GetType().Name);
			Assert.Equal("ATFieldPiece", before[15].GetType().Name);
			game.Run("drag 8_4 15_2", "wait 5");
			// Each checked cell touches 8 or 15: 1, 7, 9, 14 and 16 are around 8, and 14, 16, 21,
			// 22 and 23 are around 15.
			Assert.All(new[] { 1, 7, 9, 14, 16, 21, 22, 23 }, i => Assert.True(Gone(before[i])));
			Assert.Equal(49, game.Pieces().Count(p => !Gone(p)));
		}
	}

	[Fact]
	public void The_hint_candidates_read_after_an_impact_piece_do_not_take_in_its_cell()
	{
		using (new DataFolder())
		{
			Copy game = ToBoard("Hint");
			game.Colour((22, 1), (24, 1), (25, 1), (30, 1));
			game.Run("drag 30_1 23_3", "wait 3");
			// Cell 24 (x 3, y 3) is 4 in the pattern and 25 is set to 4, so the two match next to
			// the impact piece at 23.
			game.Colour((25, 4));
			object board = game.Find("PazzleManager");
			Type info = board.GetType().GetNestedType("DeletableHintInfo", BindingFlags.NonPublic);
			// The private method fills the list it is given. The list is therefore built from the
			// nested DeletableHintInfo type and read back from args[0] after the call.
			var args = new object[] { Activator.CreateInstance(typeof(List<>).MakeGenericType(info)) };
			board.GetType().GetMethod("CheckDeletablePieceIndexReserve", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(board, args);
			var candidates = ((IEnumerable)args[0]).Cast<object>().Select(c => (List<int>)info.GetField("deletablePieceIndexReserveList").GetValue(c)).ToList();
			Assert.Equal("ImpactPiece", game.Pieces()[23].GetType().Name);
			Assert.Contains(candidates, c => c.OrderBy(i => i).SequenceEqual(new[] { 24, 25 }));
			Assert.All(candidates, c => Assert.True(c.Count == 1 || !c.Contains(23)));
		}
	}

	[Fact]
	public void A_board_with_no_move_left_shuffles_under_its_banner_which_plays_to_its_end()
	{
		using (new DataFolder())
		{
			Copy game = ToBoard("Shuffle");
			// Setting 33 back to 2 and 41 to 5 restores their pattern colours. This removes the
			// one move Colour leaves, so the board has no move left.
			object[] before = game.Colour((33, 2), (41, 5));
			game.Run("drag 0_1 1_2");
			bool shown = false;
			// The banner is polled about once a frame, at most 60 times (about 2 seconds), since
			// it is on screen only for a while.
			for (int frame = 0; frame < 60 && !shown; frame++)
			{
				game.Run("wait 0.034");
				shown = game.Static("UnityEngine.GameObject", "Find", "ShuffleTelop(Clone)") != null;
			}
			game.Run("wait 3");
			Assert.True(shown);
			Assert.Null(game.Static("UnityEngine.GameObject", "Find", "ShuffleTelop(Clone)"));
			// Three seconds later the banner must be gone, the pieces reordered and the board
			// still full.
			Assert.NotEqual(before, game.Pieces());
			Assert.Equal(49, game.Pieces().Count(p => !Gone(p)));
		}
	}
}
