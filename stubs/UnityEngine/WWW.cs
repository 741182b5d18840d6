// Stand-in for the Unity engine (UnityEngine): WWW, written from the game's callers. It reads file:// addresses and plain paths
// at once, and fetches loopback http addresses (127.0.0.1, localhost) with a short timeout; any other address ends with an error.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		volatile bool done;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			this.url = url;
			Uri uri = null;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) ReadFile(url.Substring("file://".Length));
			else if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile) ReadFile(url);
			else if ((uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback) Task.Run(() => Fetch(uri));
			else Finish(null, "Cannot connect to destination host: the stand-in reaches only files and loopback addresses (" + url + ")");
		}

		public string url { get; }
		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		public Texture2D texture
		{
			get
			{
				if (!done || failure != null) return null;
				var tex = new Texture2D(2, 2);
				tex.LoadImage(data);
				return tex;
			}
		}

		void ReadFile(string path)
		{
			if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
			else Finish(null, "Couldn't open file " + path);
		}
		async Task Fetch(Uri uri)
		{
			try
			{
				using (var response = await client.GetAsync(uri))
				{
					var body = await response.Content.ReadAsByteArrayAsync();
					Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
				}
			}
			catch (Exception e) { Finish(null, e is TaskCanceledException ? "Request timeout" : e.Message); }
		}
		void Finish(byte[] body, string message)
		{
			data = body ?? new byte[0];
			failure = message;
			done = true;
		}
	}
}
