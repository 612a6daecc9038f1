// Stand-in for the game's server: the state it keeps (users, take-over codes), read from and written to
// <state folder>/state.json so that several game runs and devices share it.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServerStandIn;

public class State
{
	/// <summary>The day the master's *_day periods count from (the first start), yyyy-MM-dd.</summary>
	public string Anchor;
	public Dictionary<string, User> Users = new();
	public Dictionary<string, TakeOverCode> TakeOvers = new();

	static readonly JsonSerializerOptions Options = new() { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static State Load(string path)
	{
		var state = File.Exists(path) ? JsonSerializer.Deserialize<State>(File.ReadAllText(path), Options) : new State();
		state.Anchor ??= DateTime.Today.ToString("yyyy-MM-dd");
		return state;
	}

	public void Save(string path)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		File.WriteAllText(path, JsonSerializer.Serialize(this, Options));
	}
}

public class User
{
	public string Id;
	public string Nickname = "";
	public int Level = 1, Exp, CharacterId = 1100, Score;
	public int Matsu, MatsuFree, MatsuStatus;
	/// <summary>Last server day with a login (yyyy-MM-dd), the number of login days, and the login count whose bonus was taken.</summary>
	public string LastLogin;
	public int LoginCount = 1, BonusTaken = 1;
	public Dictionary<int, int> Items = new();
	public List<int> Characters = new();
	public Dictionary<int, int> GachaSteps = new();
	/// <summary>Friends; requests received (approval) and sent (petition), by user id.</summary>
	public List<string> Friends = new(), Approval = new(), Petition = new();
	public Dictionary<int, EventEntry> Events = new();
	/// <summary>The present box: the master's presents handed out at login, by present id, and whether each was received.</summary>
	public List<Post> Posts = new();
}

public class Post
{
	public int Id, PresentId;
	public bool Received;
}

public class EventEntry
{
	public int Points, HighScore;
	/// <summary>Point rewards already given, and the best score of each event day (1 = the first day).</summary>
	public List<int> Got = new();
	public Dictionary<int, int> Days = new();
}

public class TakeOverCode
{
	public string UserId;
	public JsonNode Data;
	public bool Used;
}
