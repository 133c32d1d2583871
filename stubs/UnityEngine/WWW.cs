// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient. The setting "server" maps
// every http://HOST/path the game names to the web-server stand-in as http://127.0.0.1:PORT/HOST/path,
// so nothing leaves this machine. A request is done on the frame after it was made, at the earliest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// WWWForm encodes its fields url-encoded until binary data makes it multipart; WWW sends that
	/// body, or a GET, through one shared HttpClient and keeps the body and error text, failing at
	/// once when the game is set offline.
	/// </summary>
	public class WWWForm
	{
		readonly List<(string name, byte[] data, string fileName)> fields = new List<(string, byte[], string)>();
		readonly string boundary = "unity-form-" + Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value), null)); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			multipart = true;
			fields.Add((fieldName, contents, fileName));
		}

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } };
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (!multipart)
				{
					List<string> pairs = new List<string>();
					foreach (var f in fields) pairs.Add(Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)));
					byte[] text = Encoding.UTF8.GetBytes(string.Join("&", pairs));
					ms.Write(text, 0, text.Length);
					return ms.ToArray();
				}
				foreach (var f in fields)
				{
					string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" +
						(f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: application/octet-stream" : "") + "\r\n\r\n";
					byte[] h = Encoding.UTF8.GetBytes(head);
					ms.Write(h, 0, h.Length);
					ms.Write(f.data, 0, f.data.Length);
					ms.Write(Encoding.UTF8.GetBytes("\r\n"), 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}

	public class WWW
	{
		/// <summary>The web-server stand-in's base address, e.g. http://127.0.0.1:PORT/; null sends requests as they are.</summary>
		public static string server;
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

		readonly Task<(byte[] body, string error)> request;
		readonly int frame = Engine.frameCount;
		Texture2D loadedTexture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				request = Task.FromResult<(byte[], string)>((new byte[0], "Could not resolve host: no internet connection"));
				return;
			}
			HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Map(url));
			if (postData != null)
			{
				message.Content = new ByteArrayContent(postData);
				foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
				{
					if (h.Key == "Content-Type") message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
					else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			request = Send(message);
		}

		static string Map(string url)
		{
			if (server == null) return url;
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			return server + (scheme >= 0 ? url.Substring(scheme + 3) : url);
		}

		static async Task<(byte[], string)> Send(HttpRequestMessage message)
		{
			try
			{
				HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false);
				byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception e) { return (new byte[0], e.Message); }
		}

		public string url { get; private set; }
		/// <summary>
		/// Unlike Unity's isDone, which never waits, this blocks the caller for up to 30 seconds
		/// until the response arrives.
		/// </summary>
		public bool isDone { get { return Engine.frameCount > frame && request.Wait(TimeSpan.FromSeconds(30)); } }
		public float uploadProgress { get { return isDone ? 1 : 0; } }
		public string error { get { return request.Result.error; } }
		public byte[] bytes { get { return request.Result.body; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>
		/// Unity allocates a new Texture2D on each read of texture, while this stub decodes the
		/// bytes once and then gives back the same texture.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (loadedTexture == null)
				{
					loadedTexture = new Texture2D(8, 8);
					loadedTexture.LoadImage(bytes);
				}
				return loadedTexture;
			}
		}
	}
}
