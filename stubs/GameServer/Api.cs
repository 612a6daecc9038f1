// Stand-in for the game's server: answers each "mode" that the game's API class posts, from the request, the stored
// state and the master data (master.json). Replies are JSON objects whose "status" is "OK" or "NG" (ExecGacha puts
// its drawn rows in "result"); numbers the client parses from strings are sent as strings.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

class Api
{
	const string DateFormat = "yyyy-MM-dd HH:mm:ss";
	static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	readonly GameServer _server;
	readonly JsonObject _m;
	readonly string _path;
	readonly State _state;
	readonly Random _random = new();

	public Api(GameServer server, JsonObject master, string statePath)
	{
		_server = server;
		_m = master;
		_path = statePath;
		_state = State.Load(statePath);
		_state.Save(statePath);
	}

	/// <summary>One request: its form fields in, the reply's JSON text out. The state is saved after every mode that is not a Get.</summary>
	public string Handle(Dictionary<string, string> f)
	{
		lock (_state) {
			string mode = f.GetValueOrDefault("mode", "");
			_state.Users.TryGetValue(f.GetValueOrDefault("user_id", ""), out User u);
			JsonObject reply;
			try {
				reply = mode switch {
					"CreateUser" => CreateUser(),
					"TakeOver" => TakeOver(f, u),
					_ when u == null => Ng(),
					"Login" => Login(u),
					"AddUsedMatsuLog" => AddUsedMatsuLog(f, u),
					"UpdateUserData" => UpdateUserData(f, u),
					"GetGameData" => GetGameData(),
					"GetMyUserData" => GetMyUserData(u),
					"GetShopItemList" => Ok(null, ("pay_item", _m["pay_item"].DeepClone())),
					"GetChangeItemList" => Ok(null, ("change_matsu", _m["change_matsu"].DeepClone()), ("change_ticket", _m["change_ticket"].DeepClone())),
					"GetMaintenance" => _server.MaintenanceUntil > _server.Now
						? Ok(null, ("maintenance", "1"), ("start_date", _server.Now.ToString(DateFormat, Inv)), ("end_date", _server.MaintenanceUntil.Value.ToString(DateFormat, Inv)))
						: Ok(null, ("maintenance", "0")),
					"UpdateLoginBonus" => UpdateLoginBonus(f, u),
					"GetRankingList" => Ok(null, ("friend_ranking", Ranking(Friends(u).Append(u), x => x.Score)), ("all_ranking", Ranking(_state.Users.Values, x => x.Score))),
					"GetFriendList" => Ok(null, ("friends", FriendRows(u.Friends)), ("approval", FriendRows(u.Approval)), ("petition", FriendRows(u.Petition))),
					"GetUserData" => GetUserData(f, u),
					"ExecFriend" => ExecFriend(f, u),
					"GetPostList" => Ok(null, ("post", new JsonArray(u.Posts.Where(x => !x.Received).Select(PostRow).ToArray()))),
					"ReceivePost" => ReceivePost(f, u),
					"GetEventMaster" => Ok(null, ("events", new JsonArray(_m["events"].AsArray().Select(EventRow).ToArray()))),
					"GetScoreAttackEventData" => GetScoreAttackEventData(f, u),
					"GetScoreAttackEventRankingData" => GetScoreAttackEventRankingData(f, u),
					"UpdateForStartPuzzle" => UpdateForStartPuzzle(f, u),
					"UpdateForStartPuzzleInTutorial" => Ok(),
					"UpdateAtFinishedPuzzle" or "FinishEventPuzzle" when _server.RefuseResults => Ng(),
					"UpdateAtFinishedPuzzle" => FinishPuzzle(f, u),
					"FinishEventPuzzle" => FinishEventPuzzle(f, u),
					"RecoverLifeByMatsu" => Spend(u, (int)_m["recover_life_matsu"]) ? Ok(u) : Ng(),
					"RecoverLifeByItem" => Use(u, 3),
					"ExecGacha" => ExecGacha(f, u),
					"ExecChangeCharaTicket" => ExecChangeCharaTicket(f, u),
					"ExchangeItemMatsu" => ExchangeItemMatsu(f, u),
					"ExchangeItemTicket" => ExchangeItemTicket(f, u),
					"Purchase" => Ng(("success", "NG")),   // there is no store to verify a receipt with: every receipt is refused
					_ => Ng(),
				};
			}
			catch (Exception) {
				reply = Ng();
			}
			if (!mode.StartsWith("Get")) _state.Save(_path);
			return reply.ToJsonString(Json);
		}
	}

	#region Replies and helpers

	static string S(int v) => v.ToString(Inv);
	static int Int(string s) => int.TryParse(s, NumberStyles.Integer, Inv, out int v) ? v : 0;
	static int Int(Dictionary<string, string> f, string key) => Int(f.GetValueOrDefault(key, ""));

	JsonObject Ok(User u = null, params (string key, JsonNode value)[] fields)
	{
		var reply = new JsonObject { ["status"] = "OK" };
		if (u != null) reply["user_info"] = UserInfo(u);
		foreach (var (key, value) in fields) reply[key] = value;
		return reply;
	}

	static JsonObject Ng(params (string key, JsonNode value)[] fields)
	{
		var reply = new JsonObject { ["status"] = "NG" };
		foreach (var (key, value) in fields) reply[key] = value;
		return reply;
	}

	static JsonObject UserInfo(User u) => new() {
		["user_id"] = u.Id, ["nickname"] = u.Nickname, ["level"] = S(u.Level), ["character_id"] = S(u.CharacterId),
		["score"] = S(u.Score), ["continuity_date"] = S(u.LoginCount), ["matsu"] = S(u.Matsu), ["matsu_free"] = S(u.MatsuFree),
		["matsu_status"] = S(u.MatsuStatus),
	};

	static JsonObject FriendRow(User u) => new() { ["user_id"] = u.Id, ["nickname"] = u.Nickname, ["level"] = S(u.Level), ["character_id"] = S(u.CharacterId) };

	IEnumerable<User> Friends(User u) => u.Friends.Where(_state.Users.ContainsKey).Select(id => _state.Users[id]);

	JsonArray FriendRows(List<string> ids) => new(ids.Where(_state.Users.ContainsKey).Select(id => (JsonNode)FriendRow(_state.Users[id])).ToArray());

	static List<(User user, int rank, int score)> Ranked(IEnumerable<User> users, Func<User, int> score) =>
		users.OrderByDescending(score).ThenBy(x => x.Id).Select((x, i) => (x, i + 1, score(x))).ToList();

	static JsonObject RankingRow((User user, int rank, int score) r)
	{
		var row = FriendRow(r.user);
		row["id"] = S(r.rank);
		row["ranking"] = S(r.rank);
		row["score"] = S(r.score);
		return row;
	}

	static JsonArray Ranking(IEnumerable<User> users, Func<User, int> score, int start = 0, int count = 100) =>
		new(Ranked(users, score).Skip(start).Take(count).Select(r => (JsonNode)RankingRow(r)).ToArray());

	DateTime Anchor => DateTime.ParseExact(_state.Anchor, "yyyy-MM-dd", Inv);
	string Today => _server.Now.ToString("yyyy-MM-dd", Inv);

	/// <summary>A master row's period: from its start_day's 00:00:00 to its end_day's 23:59:59, counted from the anchor day.</summary>
	(DateTime start, DateTime end) Period(JsonNode row) => (Anchor.AddDays((int)row["start_day"]), Anchor.AddDays((int)row["end_day"] + 1).AddSeconds(-1));

	bool InPeriod(JsonNode row)
	{
		var (start, end) = Period(row);
		return start <= _server.Now && _server.Now <= end;
	}

	/// <summary>The client's copy of a master row: its string fields, with its period as start_date and end_date.</summary>
	JsonObject Dated(JsonNode row)
	{
		var copy = new JsonObject();
		foreach (var p in row.AsObject()) {
			if (p.Value is JsonValue v && v.GetValueKind() == JsonValueKind.String) copy[p.Key] = (string)v;
		}
		var (start, end) = Period(row);
		copy["start_date"] = start.ToString(DateFormat, Inv);
		copy["end_date"] = end.ToString(DateFormat, Inv);
		return copy;
	}

	static JsonNode Row(JsonNode table, string key, int id) => table.AsArray().FirstOrDefault(r => (string)r[key] == S(id));

	static int Rarity(int characterId) => characterId > 10000 ? characterId / 1000 % 10 : characterId / 100 % 10;

	static void AddOnce<T>(List<T> list, T value)
	{
		if (!list.Contains(value)) list.Add(value);
	}

	/// <summary>Spends matsu, free ones first; false (and nothing spent) when the user has too few.</summary>
	static bool Spend(User u, int n)
	{
		if (u.MatsuFree + u.Matsu < n) return false;
		int free = Math.Min(n, u.MatsuFree);
		u.MatsuFree -= free;
		u.Matsu -= n - free;
		return true;
	}

	/// <summary>Gives n of an item (99: free matsu); other items are also listed in given, as the client adds them.</summary>
	static void Give(User u, int itemId, int n, JsonArray given)
	{
		if (itemId == 99) {
			u.MatsuFree += n;
			return;
		}
		u.Items[itemId] = u.Items.GetValueOrDefault(itemId) + n;
		given?.Add(new JsonObject { ["item_id"] = S(itemId), ["count"] = S(n) });
	}

	JsonObject Use(User u, int itemId)
	{
		u.Items[itemId] = Math.Max(0, u.Items.GetValueOrDefault(itemId) - 1);
		return Ok();
	}

	#endregion

	#region Account

	JsonObject CreateUser()
	{
		string id;
		do id = S(_random.Next(100000000, 1000000000)); while (_state.Users.ContainsKey(id));
		var u = new User { Id = id, LastLogin = Today, Characters = _m["default_characters"].AsArray().Select(c => (int)c).ToList() };
		_state.Users[id] = u;
		return Ok(u, ("user_id", id));
	}

	/// <summary>
	/// The first login of a server day after the last login day counts a login and hands out that day's login bonus. The
	/// master's presents in their period go to the present box, once each.
	/// </summary>
	JsonObject Login(User u)
	{
		foreach (var p in _m["presents"].AsArray().Where(InPeriod)) {
			int id = Int((string)p["present_id"]);
			if (!u.Posts.Any(x => x.PresentId == id)) u.Posts.Add(new Post { Id = u.Posts.Count + 1, PresentId = id });
		}
		var reply = Ok();
		if (string.CompareOrdinal(u.LastLogin, Today) < 0) {
			u.LastLogin = Today;
			u.LoginCount++;
			reply["id"] = u.LoginCount;
			reply["login_count"] = S(u.LoginCount);
			reply["item"] = _m["login_bonus"]["item"].DeepClone();
			reply["sp_item"] = _m["login_bonus"]["sp_item"].DeepClone();
		}
		reply["login_date"] = _server.Now.ToString(DateFormat, Inv);
		reply["app_version"] = _server.AppVersion;
		reply["user_info"] = UserInfo(u);
		return reply;
	}

	/// <summary>type 0 (INIT_MATSU_ON_SERVER): the first matsu, once; type 1 (ADD_TICKET): count free matsu for a character ticket.</summary>
	JsonObject AddUsedMatsuLog(Dictionary<string, string> f, User u)
	{
		switch (f.GetValueOrDefault("type")) {
		case "0":
			if (u.MatsuStatus == 0) {
				u.MatsuStatus = 1;
				u.MatsuFree += (int)_m["init_matsu_free"];
			}
			break;
		case "1":
			u.MatsuFree += Int(f, "count");
			break;
		default:
			return Ng();
		}
		return Ok(u);
	}

	/// <summary>update_type 1: the chosen character; 2: the nickname.</summary>
	JsonObject UpdateUserData(Dictionary<string, string> f, User u)
	{
		switch (f.GetValueOrDefault("update_type")) {
		case "1":
			int id = Int(f, "character_id");
			if (Row(_m["chara"], "character_id", id) == null) return Ng();
			u.CharacterId = id;
			break;
		case "2":
			u.Nickname = f.GetValueOrDefault("nickname", "");
			break;
		default:
			return Ng();
		}
		return Ok(u);
	}

	JsonObject GetGameData()
	{
		var reply = Ok();
		foreach (string key in new[] { "chara", "ticket_chara", "skill", "item", "user_rank", "chara_rank", "get_love", "tuning" }) reply[key] = _m[key].DeepClone();
		reply["gacha_list"] = new JsonArray(_m["gacha_list"].AsArray().Select(g => (JsonNode)Dated(g)).ToArray());
		return reply;
	}

	JsonObject GetMyUserData(User u) => Ok(u, ("gacha_step", new JsonArray(_m["gacha_list"].AsArray()
		.Where(g => Int((string)g["step_up_count"]) > 0)
		.Select(g => (JsonNode)new JsonObject {
			["gacha_list_id"] = (string)g["gacha_list_id"],
			["step_up_count"] = S(u.GachaSteps.GetValueOrDefault(Int((string)g["gacha_list_id"]), 1)),
		}).ToArray())));

	/// <summary>
	/// CHECK: whether this user's code has been used (is_takeover 1/0). ISSUES: a new code. DATA_UPLOAD: the posted data
	/// under the code. DATA_SEARCH / TAKE_OVER: the account behind code and takeover_user_id (and its data). FINISH: the
	/// code is used. CANCEL: the code is dropped.
	/// </summary>
	JsonObject TakeOver(Dictionary<string, string> f, User u)
	{
		string code = f.GetValueOrDefault("code", "");
		_state.TakeOvers.TryGetValue(code, out TakeOverCode t);
		bool mine = t != null && u != null && t.UserId == u.Id;
		string owner = f.GetValueOrDefault("takeover_user_id", "");
		bool open = t != null && !t.Used && t.Data != null && t.UserId == owner && _state.Users.ContainsKey(owner);
		switch (f.GetValueOrDefault("type")) {
		case "CHECK":
			return mine ? Ok(null, ("is_takeover", t.Used ? 1 : 0)) : Ng();
		case "ISSUES":
			if (u == null) return Ng();
			foreach (var old in _state.TakeOvers.Where(p => p.Value.UserId == u.Id && !p.Value.Used).ToList()) _state.TakeOvers.Remove(old.Key);
			const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			do code = new string(Enumerable.Range(0, 8).Select(_ => letters[_random.Next(letters.Length)]).ToArray());
			while (_state.TakeOvers.ContainsKey(code));
			_state.TakeOvers[code] = new TakeOverCode { UserId = u.Id };
			return Ok(null, ("code", code));
		case "DATA_UPLOAD":
			if (!mine || t.Used) return Ng();
			t.Data = JsonNode.Parse(f.GetValueOrDefault("data", ""));
			return Ok();
		case "DATA_SEARCH":
			return open ? Ok(_state.Users[owner]) : Ng();
		case "TAKE_OVER":
			return open ? Ok(_state.Users[owner], ("takeover_data", t.Data.DeepClone())) : Ng();
		case "FINISH":
			if (t == null || t.Used) return Ng();
			t.Used = true;
			return Ok();
		case "CANCEL":
			if (!mine) return Ng();
			_state.TakeOvers.Remove(code);
			return Ok();
		}
		return Ng();
	}

	/// <summary>The bag chosen for today's login count (and the special item every sp_every days), once per login count.</summary>
	JsonObject UpdateLoginBonus(Dictionary<string, string> f, User u)
	{
		var bonus = _m["login_bonus"];
		var bags = bonus["item"].AsArray();
		int count = Int(f, "login_count"), index = Int(f, "login_bonus_one_id");
		if (count != u.LoginCount || u.BonusTaken >= count || index < 0 || index >= bags.Count) return Ng();
		u.BonusTaken = count;
		var given = new JsonArray();
		foreach (var entry in bags[index]["itemtype"].AsArray()) {
			foreach (var p in entry.AsObject()) Give(u, (int)bonus["item_ids"][p.Key], (int)p.Value, given);
		}
		if (count % (int)bonus["sp_every"] == 0) {
			foreach (var p in bonus["sp_item"]["itemtype"].AsObject()) Give(u, (int)bonus["item_ids"][p.Key], (int)p.Value, given);
		}
		return Ok(u, ("items", given));
	}

	#endregion

	#region Friends

	/// <summary>reason "0" and check_info "0" with the player's record; reason "1" when there is no such player, check_info "1" for oneself.</summary>
	JsonObject GetUserData(Dictionary<string, string> f, User u)
	{
		if (!_state.Users.TryGetValue(f.GetValueOrDefault("target_user_id", ""), out User target)) return Ok(null, ("reason", "1"), ("check_info", "0"));
		if (target == u) return Ok(null, ("reason", "0"), ("check_info", "1"));
		var info = FriendRow(target);
		info["score"] = S(target.Score);
		return Ok(null, ("reason", "0"), ("check_info", "0"), ("user_info", info));
	}

	/// <summary>
	/// Moves a friend request between the users' lists: petition (sent) and approval (received), then friends.
	/// reason 0: done; 201: this user's friend list is full; 202: the other user's is.
	/// </summary>
	JsonObject ExecFriend(Dictionary<string, string> f, User u)
	{
		if (!_state.Users.TryGetValue(f.GetValueOrDefault("target_user_id", ""), out User t) || t == u) return Ng(("reason", 1));
		int max = (int)_m["friend_max"];
		int full = u.Friends.Count >= max ? 201 : t.Friends.Count >= max ? 202 : 0;
		switch (f.GetValueOrDefault("type")) {
		case "REQUEST":
			if (u.Friends.Contains(t.Id)) return Ok(null, ("reason", 0));
			if (full != 0) return Ok(null, ("reason", full));
			AddOnce(u.Petition, t.Id);
			AddOnce(t.Approval, u.Id);
			break;
		case "CANCEL":
			u.Petition.Remove(t.Id);
			t.Approval.Remove(u.Id);
			break;
		case "APPROVAL":
			if (!u.Approval.Contains(t.Id)) return Ng(("reason", 1));
			if (full != 0) return Ok(null, ("reason", full));
			u.Approval.Remove(t.Id);
			t.Petition.Remove(u.Id);
			AddOnce(u.Friends, t.Id);
			AddOnce(t.Friends, u.Id);
			break;
		case "REFUSE":
			u.Approval.Remove(t.Id);
			t.Petition.Remove(u.Id);
			break;
		case "REMOVE":
			u.Friends.Remove(t.Id);
			t.Friends.Remove(u.Id);
			break;
		default:
			return Ng(("reason", 1));
		}
		return Ok(null, ("reason", 0));
	}

	#endregion

	#region Presents

	JsonNode Present(int presentId) => Row(_m["presents"], "present_id", presentId);

	/// <summary>A present of the box as PostData reads it: present_typeN / present_countN from the master's items, empty past them.</summary>
	JsonNode PostRow(Post post)
	{
		var p = Present(post.PresentId);
		var row = Dated(p);
		row["id"] = S(post.Id);
		row["type"] = "0";
		row["user_id"] = "";
		row["register_date"] = row["start_date"].DeepClone();
		row["loss_flg"] = "0";
		var items = p["items"].AsObject().ToList();
		for (int i = 1; i <= 10; i++) {
			row["present_type" + i] = i <= items.Count ? items[i - 1].Key : "";
			row["present_count" + i] = i <= items.Count ? S((int)items[i - 1].Value) : "";
		}
		return row;
	}

	/// <summary>Receives a present of the box once: its items (MATSU: free matsu) are given and listed.</summary>
	JsonObject ReceivePost(Dictionary<string, string> f, User u)
	{
		var post = u.Posts.FirstOrDefault(x => x.Id == Int(f, "id") && x.PresentId == Int(f, "present_id") && !x.Received);
		if (post == null) return Ng();
		post.Received = true;
		var given = new JsonArray();
		foreach (var item in Present(post.PresentId)["items"].AsObject()) {
			var row = _m["item"].AsArray().FirstOrDefault(r => (string)r["item_name"] == item.Key);
			if (row != null) Give(u, Int((string)row["item_id"]), (int)item.Value, given);
		}
		return Ok(u, ("items", given));
	}

	#endregion

	#region Events

	JsonNode Event(int eventId) => Row(_m["events"], "event_id", eventId);

	/// <summary>The event day of now: 1 on the event's first day.</summary>
	int EventDay(JsonNode e) => (_server.Now.Date - Period(e).start.Date).Days + 1;

	JsonNode EventRow(JsonNode e)
	{
		var row = Dated(e);
		int id = Int((string)e["event_id"]);
		row["all_count"] = S(_state.Users.Values.Count(x => x.Events.ContainsKey(id)));
		return row;
	}

	JsonObject GetScoreAttackEventData(Dictionary<string, string> f, User u)
	{
		int id = Int(f, "event_id");
		var e = Event(id);
		if (e == null) return Ng();
		var entry = u.Events.GetValueOrDefault(id) ?? new EventEntry();
		var player = new JsonObject {
			["user_id"] = u.Id, ["character_id"] = S(u.CharacterId), ["highscore"] = S(entry.HighScore), ["points"] = S(entry.Points),
			["get_remunerations"] = string.Join(",", entry.Got),
		};
		var characters = e["event_characters"].AsArray().Select(c => {
			var row = c.DeepClone().AsObject();
			row["event_id"] = S(id);
			return (JsonNode)row;
		});
		return Ok(null, ("player_info", player), ("point_remunerations", e["point_remunerations"].DeepClone()),
			("highscore_remunerations", e["highscore_remunerations"].DeepClone()), ("remuneration_items", e["remuneration_items"].DeepClone()),
			("event_characters", new JsonArray(characters.ToArray())));
	}

	/// <summary>
	/// One page (start, count) of a day's ranking by that day's best score: today's (TODAY) or the given event day's (PAST,
	/// with the user's own row, ranking -1 when the user did not play, and ranking_calc_info non-empty once the day is over).
	/// </summary>
	JsonObject GetScoreAttackEventRankingData(Dictionary<string, string> f, User u)
	{
		int id = Int(f, "event_id");
		var e = Event(id);
		if (e == null) return Ng();
		int today = EventDay(e);
		bool past = f.GetValueOrDefault("type") == "PAST";
		int day = past ? Int(f, "day") : today;
		var players = _state.Users.Values.Where(x => x.Events.TryGetValue(id, out var entry) && entry.Days.ContainsKey(day));
		Func<User, int> score = x => x.Events[id].Days[day];
		var reply = Ok(null, ("ranking", Ranking(players, score, Int(f, "start"), Int(f, "count"))));
		if (past) {
			var mine = Ranked(players, score).FirstOrDefault(r => r.user == u);
			reply["my_ranking"] = RankingRow(mine.user != null ? mine : (u, -1, 0));
			reply["ranking_calc_info"] = day < today
				? new JsonArray(new JsonObject { ["event_id"] = S(id), ["day"] = S(day), ["count"] = S(players.Count()) })
				: new JsonArray();
		}
		return reply;
	}

	#endregion

	#region Puzzle

	/// <summary>A puzzle starts: one of each chosen item ("items": item ids, comma-separated) is used.</summary>
	JsonObject UpdateForStartPuzzle(Dictionary<string, string> f, User u)
	{
		foreach (string item in f.GetValueOrDefault("items", "").Split(',', StringSplitOptions.RemoveEmptyEntries)) Use(u, Int(item));
		return Ok();
	}

	/// <summary>Keeps the result the client worked out: rank, experience, best score and the matsu gained.</summary>
	JsonObject FinishPuzzle(Dictionary<string, string> f, User u)
	{
		if (Int(f, "user_rank") > 0) u.Level = Int(f, "user_rank");
		u.Exp = Int(f, "user_exp");
		u.Score = Math.Max(u.Score, Int(f, "score"));
		u.MatsuFree += Math.Max(0, Int(f, "get_matsu"));
		return Ok(u);
	}

	/// <summary>
	/// As FinishPuzzle, for a running event: points (score / point_score) are added, the best scores kept, and the point
	/// rewards now reached are given and listed; event_user_info's maxscore is the high score before this play.
	/// </summary>
	JsonObject FinishEventPuzzle(Dictionary<string, string> f, User u)
	{
		int id = Int(f, "event_id");
		var e = Event(id);
		if (e == null || !InPeriod(e)) return Ng();
		FinishPuzzle(f, u);
		int score = Int(f, "score"), day = EventDay(e);
		if (!u.Events.TryGetValue(id, out EventEntry entry)) u.Events[id] = entry = new EventEntry();
		int gained = score / (int)e["point_score"], highBefore = entry.HighScore;
		entry.Points += gained;
		entry.HighScore = Math.Max(entry.HighScore, score);
		entry.Days[day] = Math.Max(entry.Days.GetValueOrDefault(day), score);
		var reached = new JsonArray();
		foreach (var reward in e["point_remunerations"].AsArray()) {
			int rewardId = Int((string)reward["id"]);
			if (Int((string)reward["score"]) > entry.Points || entry.Got.Contains(rewardId)) continue;
			entry.Got.Add(rewardId);
			GiveReward(u, reward);
			reached.Add(reward.DeepClone());
		}
		return Ok(u, ("puzzle_result", new JsonObject { ["get_points"] = S(gained), ["total_points"] = S(entry.Points) }),
			("remunerations", reached), ("event_user_info", new JsonObject { ["maxscore"] = S(highBefore) }));
	}

	/// <summary>A reward row's remunerationsN / remunerations_numN: "CHARA_&lt;id&gt;" gives the character, an item name the item.</summary>
	void GiveReward(User u, JsonNode reward)
	{
		for (int i = 1; i <= 10; i++) {
			string name = (string)reward["remunerations" + i];
			if (name == null) continue;
			int n = Int((string)reward["remunerations_num" + i]);
			if (name.StartsWith("CHARA_")) AddOnce(u.Characters, Int(name.Substring(6)));
			else {
				var item = _m["item"].AsArray().FirstOrDefault(r => (string)r["item_name"] == name);
				if (item != null) Give(u, Int((string)item["item_id"]), n, null);
			}
		}
	}

	#endregion

	#region Gacha and shop

	/// <summary>
	/// Draws from a gacha in its period: USE_MATSU (1 draw) and USE_MATSU_10 (10) pay matsu, USE_TICKET_1 draws one of the
	/// ticket gacha's characters the user lacks. Each draw picks a rarity by the gacha's rates, then one of its characters
	/// of that rarity; a character already owned gives dup_tickets item tickets. "reason": 0; 1 too few matsu; 2 nothing
	/// left to draw; 10000 the client's gacha data is out of date (unknown gacha, out of period, other type or cost).
	/// </summary>
	JsonObject ExecGacha(Dictionary<string, string> f, User u)
	{
		int gachaId = Int(f, "gacha_list_id");
		var g = Row(_m["gacha_list"], "gacha_list_id", gachaId);
		string type = f.GetValueOrDefault("type");
		bool ten = type == "USE_MATSU_10", ticket = type == "USE_TICKET_1";
		if (g == null || !InPeriod(g) || !(ten || ticket || type == "USE_MATSU") || ticket != ((string)g["gacha_type"] != "0")
			|| Int(f, "consume") != Int((string)g[ten ? "consume_10" : "consume_1"])) {
			return Ng(("reason", 10000));
		}
		var pool = g["characters"].AsArray().Select(c => (int)c).Where(c => !ticket || !u.Characters.Contains(c)).ToList();
		if (pool.Count == 0) return Ng(("reason", 2));
		if (!ticket && !Spend(u, Int(f, "consume"))) return Ng(("reason", 1));

		var rates = g["rates"].AsObject();
		var rarities = pool.GroupBy(Rarity).Where(r => rates.ContainsKey(S(r.Key))).ToList();
		var rows = new JsonArray();
		for (int i = 0; i < (ten ? 10 : 1); i++) {
			List<int> group = pool;
			int pick = _random.Next(Math.Max(1, rarities.Sum(r => (int)rates[S(r.Key)])));
			foreach (var r in rarities) {
				pick -= (int)rates[S(r.Key)];
				if (pick < 0) {
					group = r.ToList();
					break;
				}
			}
			int id = group[_random.Next(group.Count)];
			bool owned = u.Characters.Contains(id);
			AddOnce(u.Characters, id);
			rows.Add(new JsonObject {
				["character_id"] = S(id), ["production"] = S(Rarity(id) - 1),
				["ticketCount"] = S(owned ? (int?)_m["dup_tickets"][S(Rarity(id))] ?? 0 : 0),
			});
		}

		var reply = Ok(u, ("reason", 0));
		int steps = Int((string)g["step_up_count"]);
		if (steps > 0) {
			if (ten) u.GachaSteps[gachaId] = u.GachaSteps.GetValueOrDefault(gachaId, 1) >= steps ? 1 : u.GachaSteps.GetValueOrDefault(gachaId, 1) + 1;
			reply["gacha_step"] = new JsonArray(new JsonObject { ["gacha_list_id"] = S(gachaId), ["step_up_count"] = S(u.GachaSteps.GetValueOrDefault(gachaId, 1)) });
		}
		reply["result"] = rows;
		return reply;
	}

	JsonObject ExecChangeCharaTicket(Dictionary<string, string> f, User u)
	{
		int id = Int(f, "character_id");
		if (Row(_m["ticket_chara"], "character_id", id) == null) return Ng();
		AddOnce(u.Characters, id);
		return Ok();
	}

	JsonObject ExchangeItemMatsu(Dictionary<string, string> f, User u)
	{
		var row = Row(_m["change_matsu"], "id", Int(f, "shop_item_id"));
		if (row == null || !Spend(u, Int((string)row["matsu"]))) return Ng();
		var given = new JsonArray();
		Give(u, Int((string)row["item_id"]), Int((string)row["num"]), given);
		return Ok(u, ("items", given));
	}

	/// <summary>"items": "&lt;shop item id&gt;:&lt;tickets used on it&gt;", comma-separated; the client keeps the tickets and has used them already.</summary>
	JsonObject ExchangeItemTicket(Dictionary<string, string> f, User u)
	{
		foreach (string pair in f.GetValueOrDefault("items", "").Split(',', StringSplitOptions.RemoveEmptyEntries)) {
			string[] parts = pair.Split(':');
			var row = Row(_m["change_ticket"], "id", Int(parts[0]));
			if (row != null && parts.Length > 1) Give(u, Int((string)row["item_id"]), Int((string)row["num"]) * (Int(parts[1]) / Math.Max(1, Int((string)row["ticket"]))), null);
		}
		return Ok();
	}

	#endregion
}
