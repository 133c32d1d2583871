// Stand-in for the servers the game talks to, on 127.0.0.1 only (HttpListener). WWW maps
// http://HOST/path to http://127.0.0.1:PORT/HOST/path. Each route does plain real work on what it
// receives: the print service (uploads give a new uuid, price by uuid), the studio upload, the
// refund server, the shapes portal, the quest server (the day's quest from the files in quests/,
// counters by key), the community portal and the news banner.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using StbImageWriteSharp;

/// <summary>
/// Start opens and closes a TcpListener on loopback port 0 to get a free port, then listens there
/// with HttpListener and serves from one background thread. Requests are therefore answered one at
/// a time under a lock on the server, and any exception becomes a 500 with its message. Each body
/// is read as Latin-1 so every byte survives into the parsed form, where a multipart part with a
/// filename is keyed "file:" plus its field name. A day's quest is the sorted .txt file at day
/// modulo their count. A price is 4.9 plus the upload size over 2048 times the scale cubed, so 2048
/// bytes at scale 2 gives 12.9.
/// </summary>
public class WebServer
{
	readonly HttpListener listener = new HttpListener();
	public readonly Dictionary<string, int> designs = new Dictionary<string, int>();
	readonly Dictionary<string, int> refunds = new Dictionary<string, int>();
	readonly Dictionary<string, int> counters = new Dictionary<string, int>();
	public readonly List<string> communityUploads = new List<string>();
	public int newsVersion = 1;
	public string newsLink = "http://www.studio-site.example/news";
	public bool newsPictureFails;
	public bool refuseUploads;
	public string BaseAddress { get; private set; }

	static string QuestFolder { get { return Path.Combine(AppContext.BaseDirectory, "WebServer", "quests"); } }

	public static WebServer Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		WebServer server = new WebServer { BaseAddress = "http://127.0.0.1:" + port + "/" };
		server.listener.Prefixes.Add(server.BaseAddress);
		server.listener.Start();
		new Thread(server.Serve) { IsBackground = true }.Start();
		return server;
	}

	public void Stop() { listener.Close(); }

	/// <summary>Only a test's own call sets a refund; the server pays it once.</summary>
	public void SetRefund(string uid, int amount) { lock (refunds) refunds[uid] = amount; }

	public int Counter(string key) { lock (counters) return counters.TryGetValue(key, out int n) ? n : 0; }
	public void SetCounter(string key, int value) { lock (counters) counters[key] = value; }

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			(int status, string type, byte[] body) answer;
			try { lock (this) answer = Answer(context.Request); }
			catch (Exception e) { answer = (500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
			context.Response.StatusCode = answer.status;
			context.Response.ContentType = answer.type;
			context.Response.OutputStream.Write(answer.body, 0, answer.body.Length);
			context.Response.Close();
		}
	}

	static (int, string, byte[]) Text(int status, string text) { return (status, "text/plain", Encoding.UTF8.GetBytes(text)); }
	static (int, string, byte[]) Json(int status, object value) { return (status, "application/json", JsonSerializer.SerializeToUtf8Bytes(value)); }

	(int, string, byte[]) Answer(HttpListenerRequest request)
	{
		string path = request.Url.AbsolutePath.TrimStart('/');
		Dictionary<string, string> query = Fields(request.Url.Query.TrimStart('?'));
		Dictionary<string, byte[]> form = Form(request);
		string Field(string name) { return form.TryGetValue(name, out byte[] v) ? Encoding.UTF8.GetString(v) : null; }
		bool HasFile() { return form.Any(f => f.Key.StartsWith("file:") && f.Value.Length > 0); }

		if (path == "www.sculpteo.com/en/upload_design/a/3D/" || path == "www.claystudio.example/PotteryShop/upload_sculpteo.php")
		{
			if (!HasFile() || refuseUploads) return Json(200, new Dictionary<string, object> { { "errors", new[] { "no design file in the upload" } } });
			string uuid = Guid.NewGuid().ToString("N");
			designs[uuid] = form.Where(f => f.Key.StartsWith("file:")).Sum(f => f.Value.Length);
			return Json(200, new Dictionary<string, object> { { "uuid", uuid } });
		}
		if (path == "www.sculpteo.com/en/api/design/3D/price_by_uuid/")
		{
			string uuid = Field("uuid") ?? "";
			if (!designs.ContainsKey(uuid) || !float.TryParse(Field("scale"), NumberStyles.Float, CultureInfo.InvariantCulture, out float scale))
				return Json(404, new Dictionary<string, object> { { "errors", new[] { "unknown design" } } });
			double price = Math.Round(4.9 + designs[uuid] / 2048.0 * scale * scale * scale, 2);
			return Json(200, new Dictionary<string, object> { { "uuid", uuid }, { "scale", scale }, { "price", price }, { "currency", "EUR" } });
		}
		if (path == "refund-server.example/get_refund")
		{
			string data = Field("data") ?? "";
			string hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(data))).ToLowerInvariant();
			if (hash != (Field("hash") ?? "").ToLowerInvariant()) return Text(403, "bad hash");
			string uid = JsonDocument.Parse(data).RootElement.GetProperty("uid").GetString();
			lock (refunds)
			{
				refunds.TryGetValue(uid, out int amount);
				refunds.Remove(uid);
				return Text(200, amount.ToString());
			}
		}
		if (path.StartsWith("www.shapes-portal.example/public/pots/"))
			return Text(200, QuestPot(0).pot);
		if (path == "quests.example/quest")
		{
			int day = int.Parse(query["day"]);
			(int reward, string pot) quest = QuestPot(day);
			return Json(200, new Dictionary<string, object> { { "day", day }, { "reward", quest.reward }, { "pot", quest.pot }, { "picture", "http://quests.example/picture?day=" + day } });
		}
		if (path == "quests.example/picture")
			return (200, "image/png", File.ReadAllBytes(QuestFile(int.Parse(query["day"]), ".png")));
		if (path == "quests.example/counter" || path == "quests.example/increment")
		{
			string key = query["key"];
			lock (counters)
			{
				counters.TryGetValue(key, out int n);
				if (path.EndsWith("increment")) counters[key] = ++n;
				return Text(200, n.ToString());
			}
		}
		if (path == "www.pottery-portal.example/upload")
		{
			if (!HasFile() || string.IsNullOrEmpty(Field("FBUID"))) return Text(400, "empty upload");
			communityUploads.Add(Field("FBUID") + " " + Field("FBNAME"));
			return Text(200, "OK");
		}
		if (path == "news.example/banner.png" && !newsPictureFails) return (200, "image/png", Banner());
		if (path == "news.example/version.txt") return Text(200, newsVersion.ToString());
		if (path == "news.example/link.txt" && newsLink != null) return Text(200, newsLink);
		return Text(404, "not found: " + path);
	}

	static string QuestFile(int day, string extension)
	{
		string[] quests = Directory.GetFiles(QuestFolder, "*.txt").OrderBy(f => f).ToArray();
		return Path.ChangeExtension(quests[day % quests.Length], extension);
	}

	/// <summary>A quest file: the reward on the first line, the ordered pot after it.</summary>
	static (int reward, string pot) QuestPot(int day)
	{
		string[] lines = File.ReadAllText(QuestFile(day, ".txt")).Split('\n', 2);
		return (int.Parse(lines[0].Trim()), lines[1]);
	}

	static byte[] Banner()
	{
		byte[] pixels = new byte[16 * 8 * 3];
		for (int i = 0; i != pixels.Length; i += 3) { pixels[i] = 200; pixels[i + 1] = 120; pixels[i + 2] = 40; }
		MemoryStream ms = new MemoryStream();
		new ImageWriter().WritePng(pixels, 16, 8, ColorComponents.RedGreenBlue, ms);
		return ms.ToArray();
	}

	static Dictionary<string, string> Fields(string text)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=', 2);
			fields[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
		}
		return fields;
	}

	/// <summary>A url-encoded or multipart body; a file part is kept as "file:" + its field name.</summary>
	static Dictionary<string, byte[]> Form(HttpListenerRequest request)
	{
		Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
		if (!request.HasEntityBody) return form;
		MemoryStream ms = new MemoryStream();
		request.InputStream.CopyTo(ms);
		string body = Encoding.Latin1.GetString(ms.ToArray());
		string type = request.ContentType ?? "";
		if (!type.StartsWith("multipart/form-data"))
		{
			foreach (KeyValuePair<string, string> f in Fields(body)) form[f.Key] = Encoding.UTF8.GetBytes(f.Value);
			return form;
		}
		string boundary = "--" + type.Substring(type.IndexOf("boundary=", StringComparison.Ordinal) + 9).Trim('"');
		foreach (string part in body.Split(boundary).Skip(1))
		{
			int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
			if (split < 0) continue;
			string head = part.Substring(0, split);
			int nameAt = head.IndexOf("name=\"", StringComparison.Ordinal) + 6;
			string name = head.Substring(nameAt, head.IndexOf('"', nameAt) - nameAt);
			string content = part.Substring(split + 4);
			if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
			form[(head.Contains("filename=") ? "file:" : "") + name] = Encoding.Latin1.GetBytes(content);
		}
		return form;
	}
}
