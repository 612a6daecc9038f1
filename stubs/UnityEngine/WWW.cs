// Stand-in for Unity's WWW and WWWForm: real HTTP through .NET's HttpClient (the standard http_proxy setting
// points the game's hosts at this machine), and file:// URLs read from disk. A request runs in the background;
// the game polls isDone or yields the WWW in a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		static readonly List<Task> inFlight = new List<Task>();

		readonly Task task;
		byte[] _bytes = new byte[0];
		string _error;
		public string url { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value)) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			task = url.StartsWith("file://") ? Task.Run(() => ReadFile(url.Substring(7).Split('?')[0])) : Send(postData, headers ?? new Dictionary<string, string>());
			lock (inFlight) inFlight.Add(task);
		}

		/// <summary>
		/// Lets the requests under way finish before the next frame: to the game a request takes no game time,
		/// so runs at the fixed time step are repeatable and no timeout counted in frames fires early.
		/// </summary>
		internal static void Settle()
		{
			Task[] tasks;
			lock (inFlight) { tasks = inFlight.ToArray(); inFlight.Clear(); }
			Task.WaitAll(tasks, TimeSpan.FromSeconds(70));
		}

		void ReadFile(string path)
		{
			if (File.Exists(path)) _bytes = File.ReadAllBytes(path);
			else _error = "Couldn't open file " + path;
		}

		async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					if (!headers.ContainsKey("Content-Type")) request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				foreach (var h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (var response = await client.SendAsync(request).ConfigureAwait(false))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					foreach (var h in response.Headers.Concat(response.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e is TaskCanceledException ? "Request timeout" : e.InnerException?.Message ?? e.Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// Progress is only 0 until the request ends and 1 after, unlike Unity, which reports the
		/// fraction downloaded in between.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				var b = bytes;
				var t = new Texture2D { name = url };
				// Only a name and, for PNG data, a width and height read from the header are set;
				// Unity instead decodes the image itself.
				if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				{
					t.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
					t.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
				}
				return t;
			}
		}

		public AssetBundle assetBundle { get { return error == null ? AssetBundle.CreateFromMemoryImmediate(bytes) : null; } }
		/// <summary>
		/// Every argument is ignored and the clip gets only the URL as its name, unlike Unity,
		/// which builds the clip from the downloaded audio.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return new AudioClip { name = url }; }
		/// <summary>
		/// Dispose does nothing here, while Unity's aborts a request under way and frees it.
		/// </summary>
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<(string name, byte[] data, string file, string type)> parts = new List<(string, byte[], string, string)>();
		readonly string boundary = "stand-in-" + Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value) { parts.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			multipart = true;
			parts.Add((fieldName, contents, fileName, mimeType));
		}

		public Hashtable headers
		{
			get
			{
				return new Hashtable { { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } };
			}
		}

		public byte[] data
		{
			get
			{
				if (!multipart)
					return Encoding.UTF8.GetBytes(string.Join("&", parts.Select(p => Uri.EscapeDataString(p.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(p.data)))));
				var ms = new MemoryStream();
				foreach (var p in parts)
				{
					string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.name + "\"" +
						(p.file != null ? "; filename=\"" + p.file + "\"\r\nContent-Type: " + p.type : "") + "\r\n\r\n";
					ms.Write(Encoding.UTF8.GetBytes(head));
					ms.Write(p.data);
					ms.Write(Encoding.UTF8.GetBytes("\r\n"));
				}
				ms.Write(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
				return ms.ToArray();
			}
		}
	}
}
