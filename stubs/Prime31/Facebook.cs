// Stand-in for Prime31's social sign-in plug-in: a local sign-in. login opens a session and raises
// sessionOpenedEvent, or raises loginFailedEvent when the setting says sign-in fails; graphRequest
// "me" answers the signed-in user's name and id from the settings. As from the real plug-in, the
// answers come on a later frame. Json hands on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb { GET, POST }

	public class P31Error
	{
		public string message;
		public P31Error(string message) { this.message = message; }
		public override string ToString() { return message; }
	}

	/// <summary>Runs the plug-in's answers on the next frame.</summary>
	class Later : MonoBehaviour
	{
		static readonly List<Action> queue = new List<Action>();
		static GameObject host;

		internal static void Run(Action answer)
		{
			if (!host)
			{
				queue.Clear();
				host = new GameObject("Prime31 answers");
				UnityEngine.Object.DontDestroyOnLoad(host);
				host.AddComponent<Later>();
			}
			queue.Add(answer);
		}

		void Update()
		{
			List<Action> now = queue.ToList();
			queue.Clear();
			foreach (Action answer in now) answer();
		}
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		internal static void Opened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
		internal static void Failed(P31Error e) { if (loginFailedEvent != null) loginFailedEvent(e); }
	}

	public static class FacebookAndroid
	{
		public static bool signInFails;
		public static string userName = "Pat Potter";
		public static string userId = "100200300";
		static bool session;

		public static void init(bool printKeyHash) { }

		public static void login()
		{
			if (signInFails) { Later.Run(() => FacebookManager.Failed(new P31Error("sign-in refused"))); return; }
			session = true;
			Later.Run(FacebookManager.Opened);
		}

		public static void logout() { session = false; }
		public static bool isSessionValid() { return session; }
	}

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler)
		{
			if (!FacebookAndroid.isSessionValid()) Later.Run(() => completionHandler("no open session", null));
			else if (graphPath != "me") Later.Run(() => completionHandler("unknown path " + graphPath, null));
			else Later.Run(() => completionHandler(null, new Dictionary<string, object> { { "name", FacebookAndroid.userName }, { "id", FacebookAndroid.userId } }));
		}
	}

	public static class Json
	{
		public static string encode(object obj) { return JsonSerializer.Serialize(obj); }

		public static T decode<T>(string json)
		{
			try { return (T)Plain(JsonDocument.Parse(json).RootElement); }
			catch (Exception) { return default(T); }
		}

		internal static object Plain(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Plain).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}

	public static class Utils
	{
		public static void logObject(object obj) { Debug.Log(Json.encode(obj)); }
	}
}
