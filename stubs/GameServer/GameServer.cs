// Stand-in for the game's server and CDN: a Kestrel server on 127.0.0.1 that the game reaches as its HTTP proxy.
// Requests for the API host (URL.APP_SRV_ORIGIN) go to Api; requests for the CDN host (URL.CDN_ORIGIN) get the asset
// list, blank asset files, 1x1 transparent PNG images and a minimal HTML page for web views.
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using GameServerStandIn;

public class GameServer
{
	const string ApiHost = "app.puzzle-app.example";
	const string CdnHost = "app-info.puzzle-app.example";

	WebApplication _app;
	Api _api;
	string _assetList;
	static readonly byte[] Png = MakePng();

	public int Port { get; private set; }

	/// <summary>Days added to the server's clock.</summary>
	public int DayOffset { get; set; }

	internal DateTime Now => DateTime.Now.AddDays(DayOffset);

	/// <summary>While set and still ahead of the server's clock, the server is in maintenance until then.</summary>
	public DateTime? MaintenanceUntil { get; set; }

	/// <summary>The newest version of the app; an older app is asked to update at login.</summary>
	public string AppVersion { get; set; } = "1.0.0";

	/// <summary>While set, the server refuses every puzzle result sent (UpdateAtFinishedPuzzle, FinishEventPuzzle).</summary>
	public bool RefuseResults { get; set; }

	/// <summary>Starts the server on 127.0.0.1 (port 0: any free port), with its state kept in stateFolder/state.json.</summary>
	public static GameServer Start(int port, string stateFolder)
	{
		var server = new GameServer();
		string dir = Path.GetDirectoryName(typeof(GameServer).Assembly.Location);
		var master = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "master.json"))).AsObject();
		server._api = new Api(server, master, Path.Combine(stateFolder, "state.json"));
		server._assetList = AssetList(master);

		var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = dir });
		builder.Logging.ClearProviders();
		builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
		server._app = builder.Build();
		server._app.Run(server.Handle);
		server._app.StartAsync().GetAwaiter().GetResult();
		string address = server._app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
		server.Port = new Uri(address).Port;
		return server;
	}

	public void Stop()
	{
		_app.StopAsync().GetAwaiter().GetResult();
		_app.DisposeAsync().AsTask().GetAwaiter().GetResult();
	}

	public static void Main(string[] args)
	{
		int port = 0;
		string state = "server-state";
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--port") port = int.Parse(args[++i]);
			else if (args[i] == "--state") state = args[++i];
		}
		var server = Start(port, state);
		Console.WriteLine($"Game server stand-in on 127.0.0.1:{server.Port}, state in {Path.GetFullPath(state)}");
		server._app.WaitForShutdown();
	}

	async Task Handle(HttpContext ctx)
	{
		var request = ctx.Request;
		string path = request.Path.Value ?? "/";
		bool api = request.Host.Host == ApiHost || (request.Host.Host != CdnHost && path.StartsWith("/api/"));
		if (!api) {
			await Cdn(ctx, path);
		}
		else if (path != "/api/index.php") {
			ctx.Response.StatusCode = 404;
		}
		else if (HttpMethods.IsGet(request.Method)) {
			if (request.Query["mode"] == "GetNowTime") await ctx.Response.WriteAsync(Now.ToString("yyyyMMddHHmmss"));
			else ctx.Response.StatusCode = 404;
		}
		else {
			var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
			var fields = form == null ? new Dictionary<string, string>() : form.ToDictionary(f => f.Key, f => f.Value.ToString());
			ctx.Response.ContentType = "application/json; charset=utf-8";
			await ctx.Response.WriteAsync(_api.Handle(fields));
		}
	}

	async Task Cdn(HttpContext ctx, string path)
	{
		if (path == "/assets/assets_info.json") {
			ctx.Response.ContentType = "application/json";
			await ctx.Response.WriteAsync(_assetList);
		}
		else if (path.EndsWith(".png")) {
			ctx.Response.ContentType = "image/png";
			await ctx.Response.Body.WriteAsync(Png);
		}
		else if (path.StartsWith("/assets/")) {
			ctx.Response.ContentType = "application/octet-stream";
		}
		else {
			ctx.Response.ContentType = "text/html; charset=utf-8";
			await ctx.Response.WriteAsync("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Stand-in</title></head><body><p>" + WebUtility.HtmlEncode(path) + "</p></body></html>");
		}
	}

	/// <summary>
	/// The asset list: for every character in the master its animation files and voices, each type's thumbnail atlas,
	/// and the voices of the master's voice key table, as "server_assets/&lt;path&gt;" fetched from "assets/&lt;path&gt;".
	/// </summary>
	static string AssetList(JsonObject master)
	{
		var paths = new List<string>();
		var types = master["voices"]["types"].AsArray().Select(t => (string)t).ToList();
		foreach (var row in master["chara"].AsArray()) {
			int id = int.Parse((string)row["character_id"]);
			int anim = id / 10 * 10, type = id / 1000, rarity = id / 100 % 10;
			string swf = $"swfs/character_animations/uniOsomatsu_{anim}.swf/uniOsomatsu_{anim}.swf";
			paths.Add(swf + ".bytes");
			paths.Add(swf + "_Tex0.png");
			paths.Add($"textures/thumbnail/character_{type}_$pftype$.unity3d");
			paths.Add($"4ZuD/{type}/eXjug3zc{id}_01");
			paths.Add($"4ZuD/{type}/RwktYFSK{id}_01");
			if (rarity > 2) paths.Add($"4ZuD/{type}/RwktYFSK{id}_02");
		}
		for (int t = 0; t < types.Count; t++) {
			foreach (var key in master["voices"]["keys"].AsObject()) {
				for (int n = 1; n <= (int)key.Value; n++) paths.Add($"4ZuD/{t + 1}/{types[t]}_{key.Key}_{n:00}");
			}
		}
		paths.Add("textures/thumbnail/character_0_$pftype$.unity3d");  // type 0: the unknown (not owned) characters' atlas
		var assets = new JsonObject();
		foreach (string p in paths.Distinct()) assets["server_assets/" + p] = new JsonObject { ["v"] = 1, ["url"] = p };
		return new JsonObject { ["version"] = "1.0.0", ["rdmqry"] = "1", ["assets"] = assets }.ToJsonString();
	}

	/// <summary>A 1x1 transparent RGBA PNG.</summary>
	static byte[] MakePng()
	{
		var png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
		var pixels = new MemoryStream();
		using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) z.Write(new byte[] { 0, 0, 0, 0, 0 });
		Chunk(png, "IDAT", pixels.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream s, string type, byte[] data)
	{
		byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint crc = 0xFFFFFFFF;
		foreach (byte b in body) {
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
		}
		s.Write(BigEndian((uint)data.Length));
		s.Write(body);
		s.Write(BigEndian(~crc));
	}

	static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
}
