using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Does Unity's part: starts the engine stand-in on the settings, registers the three scenes,
	/// opens "Pottery" and feeds an input script, one command a line (see README).
	/// </summary>
	public class Runner
	{
		/// <summary>
		/// Static and started on first use, so every Runner in the process shares one server.
		/// </summary>
		static WebServer server;
		public static WebServer Server { get { return server ?? (server = WebServer.Start()); } }

		public readonly Settings settings;
		public bool Ended { get; private set; }

		public Runner(Settings settings)
		{
			this.settings = settings;
			Directory.CreateDirectory(settings.Data);
			Application.persistentDataPath = settings.Data;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Directory.CreateDirectory(Application.temporaryCachePath);
			Resources.folder = settings.Resources;
			// Clearing the registrations lets a second Runner in the same process start without
			// the earlier run's entries.
			Resources.registered.Clear();
			UnityEngine.Random.InitState(settings.Seed);
			Screen.width = settings.Width;
			Screen.height = settings.Height;
			Server.newsVersion = settings.NewsVersion;
			WWW.server = Server.BaseAddress;
			FacebookAndroid.signInFails = settings.SignInFails;
			Engine.Reset();
			Engine.Levels["Pottery"] = PotteryScene.Build;
			Engine.Levels["Gallery"] = OtherScenes.Gallery;
			Engine.Levels["PrintShop"] = OtherScenes.PrintShop;
			Engine.LoadLevelNow("Pottery");
		}

		public void Run(IEnumerable<string> lines)
		{
			foreach (string line in lines)
			{
				// A quit requested during a command skips the rest of the script; End's guard
				// makes the final call below harmless.
				if (Ended) break;
				Execute(line);
			}
			End();
		}

		/// <summary>The end of a run quits the application as Unity does.</summary>
		public void End()
		{
			if (Ended) return;
			Ended = true;
			Engine.Quit();
		}

		public void Frame()
		{
			Engine.Step();
			Input.Clear();
			// Frames and Drag check Ended on each pass, so a quit stops them at the next frame.
			if (Engine.quitRequested) End();
		}

		public void Frames(int n)
		{
			for (int i = 0; i < n && !Ended; i++) Frame();
		}

		/// <summary>
		/// Rounds to the nearest whole frame; for example, if Time.step were 0.02, "wait 1" would
		/// run 50 frames.
		/// </summary>
		public void Wait(float seconds) { Frames((int)Math.Round(seconds / Time.step)); }

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		public void Execute(string line)
		{
			// Text after '#' is ignored and words split on any whitespace, so blank and
			// comment-only lines do nothing. A missing argument or an unknown enum name throws.
			string[] w = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return;
			switch (w[0])
			{
				case "wait": Wait(F(w[1])); break;
				case "frames": Frames(int.Parse(w[1])); break;
				case "press": Press((Buttons)Enum.Parse(typeof(Buttons), w[1])); break;
				case "tap": Tap(new Vector3(F(w[1]), F(w[2]), 0)); break;
				case "drag": Drag(new Vector3(F(w[1]), F(w[2]), 0), new Vector3(F(w[3]), F(w[4]), 0), F(w[5])); break;
				// Object names may contain spaces, but runs of spaces collapse to one when the
				// words are rejoined.
				case "tapobject": TapObject(string.Join(" ", w.Skip(1))); break;
				case "key": Input.SetKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Frame(); break;
				case "show": Engine.Output(Show()); break;
				// "offline on" cuts the network; any other word restores the local network.
				case "offline": Application.internetReachability = w[1] == "on" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
				default: throw new ArgumentException("unknown command: " + line);
			}
		}

		// ---- input ----

		public void Tap(Vector3 point)
		{
			// A tap spans two frames: one with the pointer pressed down, then one with it
			// released.
			Input.SetPointer(point, true, true, false);
			Frame();
			Input.SetPointer(point, false, false, true);
			Frame();
		}

		public void Drag(Vector3 from, Vector3 to, float seconds)
		{
			// At least two steps, so a drag always gives n+1 frames: the first presses, the middle
			// ones hold, and the last releases at the end point. For example, a zero-second drag
			// touches from, the midpoint, and to.
			int n = Math.Max(2, (int)Math.Round(seconds / Time.step));
			for (int i = 0; i <= n && !Ended; i++)
			{
				Input.SetPointer(Vector3.Lerp(from, to, i / (float)n), i == 0, i < n, i == n);
				Frame();
			}
		}

		static Camera Gui { get { return Commons.instance.GUICamera; } }

		static Vector3 ScreenPoint(Collider c)
		{
			BoxCollider box = c as BoxCollider;
			// A box collider is aimed at its centre; any other collider is aimed at its
			// transform's origin.
			return Gui.WorldToScreenPoint(c.transform.TransformPoint(box != null ? box.center : Vector3.zero));
		}

		/// <summary>
		/// A positive z means the point is in front of the GUI camera.
		/// </summary>
		static bool OnScreen(Vector3 p) { return p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height && p.z > 0; }
		static bool Visible(Button b) { return OnScreen(ScreenPoint(b.GetComponent<Collider>())); }
		static bool Visible(WlatujacyButton b) { return b.GetComponent<Renderer>().isVisible && OnScreen(ScreenPoint(b.colliders[0].GetComponent<Collider>())); }

		/// <summary>Taps the active, visible button with that id; a fly-out button is first flown out.</summary>
		public void Press(Buttons id)
		{
			// Plain buttons are searched first, and the first visible match is tapped.
			foreach (Button b in Engine.FindComponents(typeof(Button)).Cast<Button>())
				if (b.ButtonId == id && Visible(b))
				{
					Tap(ScreenPoint(b.GetComponent<Collider>()));
					return;
				}
			foreach (WlatujacyButton b in Engine.FindComponents(typeof(WlatujacyButton)).Cast<WlatujacyButton>())
			{
				if (b.ButtonId != id || !Visible(b)) continue;
				// If the fly-out's own collider is off screen, the tab at colliders[0] is tapped
				// and the flight is given a second. After that the button is tapped without
				// checking it again.
				if (!OnScreen(ScreenPoint(b.colliders[2].GetComponent<Collider>())))
				{
					Tap(ScreenPoint(b.colliders[0].GetComponent<Collider>()));
					Wait(1);
				}
				Tap(ScreenPoint(b.colliders[2].GetComponent<Collider>()));
				return;
			}
			Engine.Output("[press] no " + id + " button on screen");
		}

		/// <summary>A path of object names from a root, "name[N]" for the N-th child of that name.</summary>
		public static GameObject Find(string path)
		{
			// The search starts among parentless objects; for example, "Menu/Item[1]" finds the
			// first root named Menu, then its second child named Item, since N counts from zero.
			IEnumerable<GameObject> level = Engine.SceneObjects.Where(g => g.transform.parent == null);
			GameObject found = null;
			foreach (string part in path.Split('/'))
			{
				string[] nameIndex = part.TrimEnd(']').Split('[');
				int index = nameIndex.Length > 1 ? int.Parse(nameIndex[1]) : 0;
				found = level.Where(g => g.name == nameIndex[0]).Skip(index).FirstOrDefault();
				if (found == null) return null;
				level = found.transform.Cast<Transform>().Select(t => t.gameObject);
			}
			return found;
		}

		public void TapObject(string path)
		{
			GameObject g = Find(path);
			if (g == null) { Engine.Output("[tapobject] no object " + path); return; }
			Collider c = g.GetComponent<Collider>();
			// An object without a collider is tapped at its position as seen through the GUI
			// camera.
			Tap(c != null ? ScreenPoint(c) : Gui.WorldToScreenPoint(g.transform.position));
		}

		// ---- what a player sees ----

		public string Show()
		{
			List<string> lines = new List<string>();
			// GameMenu wins over GalleryMenu; with neither, the loaded scene's name is reported.
			if (GameMenu.instance) lines.Add("menu " + GameMenu.instance.menu_state);
			else if (GalleryMenu.instance) lines.Add("menu " + GalleryMenu.instance.menu_state);
			else lines.Add("scene " + Engine.loadedLevel);

			List<string> texts = new List<string>();
			foreach (TextMesh t in Engine.FindComponents(typeof(TextMesh)).Cast<TextMesh>())
			{
				Renderer r = t.GetComponent<Renderer>();
				// A text is listed if it is non-empty, its renderer is absent or enabled, and it
				// is on screen through the GUI camera or the main camera. Newlines are escaped so
				// each report stays on one line.
				if (t.text.Length > 0 && (r == null || r.enabled) && (OnScreen(Gui.WorldToScreenPoint(t.transform.position)) || Camera.main != null && OnScreen(Camera.main.WorldToScreenPoint(t.transform.position))))
					texts.Add("\"" + t.text.Replace("\n", "\\n") + "\"");
			}
			lines.Add("texts " + string.Join(" ", texts));

			List<string> buttons = new List<string>();
			foreach (Button b in Engine.FindComponents(typeof(Button)).Cast<Button>())
				if (Visible(b)) buttons.Add(b.ButtonId.ToString());
			foreach (WlatujacyButton b in Engine.FindComponents(typeof(WlatujacyButton)).Cast<WlatujacyButton>())
				if (Visible(b)) buttons.Add(b.ButtonId.ToString());
			lines.Add("buttons " + string.Join(" ", buttons));

			if (OrderPreview.instance && OrderPreview.instance.activated)
				lines.Add("order shape " + OrderPreview.instance.GwiazdkiKsztaltu.Count(s => s.active) + " paint " + OrderPreview.instance.GwiazdkiZnaczkow.Count(s => s.active));

			if (SkinnedMesh.instance)
			{
				// The picker's height control is preferred; otherwise the top of the mesh bounds
				// is used. All numbers print with three decimals in invariant culture, e.g. 0.5
				// becomes "0.500".
				float height = Picker.instance ? Picker.instance.height_control : SkinnedMesh.instance.bounds.max.y;
				lines.Add("pot height " + height.ToString("0.000", CultureInfo.InvariantCulture) + " radii " +
					string.Join(" ", SkinnedMesh.instance.PunktyKontrolne.Select(p => p.localScale.x.ToString("0.000", CultureInfo.InvariantCulture))));
			}
			return string.Join("\n", lines);
		}
	}
}
