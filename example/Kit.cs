/*
 * Builds scene pieces in code: empty objects at a local position, collider-backed quads, text
 * meshes optionally tied to a text ID, buttons, menu pages, fade clips, cameras, white textures
 * and a lathe mesh. Pages and the GUI camera share the height GuiY, with pages spaced along x by
 * index. Menu adds the fade quad under the GUI camera it is given, so GuiCamera must be called
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	/// <summary>What the scenes are built from: objects, quads, texts, buttons, pages and meshes.</summary>
	public static class Kit
	{
		/// <summary>
		/// The GUI camera rig and every menu page are placed at this y.
		/// </summary>
		public const int GuiY = 1000;

		public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
		{
			GameObject g = new GameObject(name);
			// Without a parent the position is in world space; with one it is relative to that
			// parent.
			if (parent != null) g.transform.parent = parent;
			g.transform.localPosition = new Vector3(x, y, z);
			return g;
		}

		/// <summary>
		/// Extension shorthand, so builders can write g.Add&lt;T&gt;() for AddComponent.
		/// </summary>
		public static T Add<T>(this GameObject g) where T : Component, new() { return g.AddComponent<T>(); }

		/// <summary>A flat rectangle with a renderer and a box collider.</summary>
		public static GameObject Quad(string name, Transform parent, float x, float y, float w = 1, float h = 1, float z = 0)
		{
			GameObject g = Obj(name, parent, x, y, z);
			g.Add<MeshRenderer>().sharedMaterial.name = name;
			BoxCollider box = g.Add<BoxCollider>();
			box.size = new Vector3(w, h, 0.1f);
			return g;
		}

		public static TextMesh Text(string name, Transform parent, float x, float y, string text, string textID = null)
		{
			// Text sits 0.05 toward the camera, in front of a quad at the same spot.
			GameObject g = Obj(name, parent, x, y, -0.05f);
			g.Add<MeshRenderer>();
			TextMesh t = g.Add<TextMesh>();
			t.text = text;
			// With a text ID, TextSettings is attached, and it replaces the text with the
			// translated string whenever its language is updated.
			if (textID != null) g.Add<TextSettings>().textID = textID;
			return t;
		}

		public static Button Btn(Transform page, Buttons id, float x, float y, float w = 2.4f, float h = 0.8f)
		{
			// The button's object is named after its ID, which lets a page find it later, as
			// Find("MainMenu") does in the pottery scene.
			GameObject g = Quad(id.ToString(), page, x, y, w, h);
			Button b = g.Add<Button>();
			b.ButtonId = id;
			return b;
		}

		public static MenuPage Page(string name, MenuState state, int index, bool centrum = false)
		{
			// Page index times 100 gives its x: page 3 sits at (300, GuiY).
			GameObject g = Obj(name, null, index * 100, GuiY);
			MenuPage page = g.Add<MenuPage>();
			page.IdentyfikatorMenu = state;
			page.DzbanekCentrum = centrum;
			g.Add<IconGlueMaster>();
			return page;
		}

		public static AnimationClip Clip(string member, float from, float to, string end, float length = 0.3f)
		{
			AnimationClip clip = new AnimationClip { length = length };
			// One curve takes the member from 'from' to 'to', and one event fires the 'end' method
			// at the clip's last moment.
			clip.curves.Add((member, from, to));
			clip.events.Add((length, end));
			return clip;
		}

		/// <summary>The scene's menu with its fade clips ("Fade In" ends in onWylotEnd, "Fade Out" in onWlotEnd) and the fade quad before the GUI camera.</summary>
		public static T Menu<T>(string clipPrefix, Camera gui, out Material[] fadeMaterials) where T : MonoBehaviour, new()
		{
			GameObject g = Obj(typeof(T).Name);
			Animation fades = g.Add<Animation>();
			// Clip names are the prefix plus "Fade In" or "Fade Out". For example, the prefix
			// "Gallery " gives "Gallery Fade In".
			fades.clips[clipPrefix + "Fade In"] = Clip("Fade", 0, 1, "onWylotEnd");
			fades.clips[clipPrefix + "Fade Out"] = Clip("Fade", 1, 0, "onWlotEnd");
			// The fade quad is 14 by 10 at z 1 under the GUI camera. With orthographic size 5 the
			// camera sees 10 units of height, so the quad fills the view up to an aspect of 1.4.
			GameObject fade = Quad("Fade", gui.transform, 0, 0, 14, 10, 1);
			// With its collider disabled, the fade quad takes no raycast hits.
			fade.GetComponent<Collider>().enabled = false;
			// The material is handed back so the caller can store it as the menu's fade materials.
			fadeMaterials = new[] { fade.GetComponent<Renderer>().sharedMaterial };
			return g.Add<T>();
		}

		public static Camera GuiCamera(float x)
		{
			// The camera hangs under a handler at (x, GuiY, -10); scenes pass that handler to
			// their menus.
			GameObject handler = Obj("GUICameraHandler", null, x, GuiY, -10);
			Camera cam = Obj("GUICamera", handler.transform).Add<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 5;
			// Every call also creates a new Commons object holding this camera.
			Obj("Commons", null).Add<Commons>().GUICamera = cam;
			return cam;
		}

		public static Camera MainCamera(Transform parent, float x, float y, float z)
		{
			GameObject g = Obj("Main Camera", parent, x, y, z);
			// The tag lets Camera.main find this camera while it is enabled.
			g.tag = "MainCamera";
			return g.Add<Camera>();
		}

		public static Texture2D Blank(string name, int w = 4, int h = 4)
		{
			// Every pixel is set to white; 4 by 4 gives 16 colors.
			Texture2D t = new Texture2D(w, h) { name = name };
			Color[] white = new Color[w * h];
			for (int i = 0; i != white.Length; i++) white[i] = Color.white;
			t.SetPixels(white);
			return t;
		}

		/// <summary>A lathe: rings of radius 1 from y 0 to 1 (the blank placeholder for a pot's mesh).</summary>
		public static Mesh Lathe(int rings = 9, int segments = 16, float bulge = 0)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<int> tris = new List<int>();
			// Each ring holds segments + 1 vertices, with the last repeating the first angle so u
			// runs from 0 to 1. Example: 9 rings of 16 segments give 153 vertices and 8 * 16 * 2 =
			// 256 triangles.
			for (int r = 0; r != rings; r++)
				for (int s = 0; s <= segments; s++)
				{
					float y = r / (float)(rings - 1), a = s * 2 * Mathf.PI / segments;
					// The radius is 1 at y 0 and y 1 and peaks at y 0.5; bulge 0.3 gives 1.3
					// there.
					float radius = 1 + bulge * Mathf.Sin(y * Mathf.PI);
					v.Add(new Vector3(Mathf.Cos(a) * radius, y, Mathf.Sin(a) * radius));
					uv.Add(new Vector2(s / (float)segments, y));
					if (r > 0 && s > 0)
					{
						// i is the vertex just added, and below is the one directly under it on
						// the previous ring. The two triangles fill the quad between these and
						// their left neighbours.
						int i = v.Count - 1, below = i - segments - 1;
						tris.AddRange(new[] { below - 1, i - 1, i, below - 1, i, below });
					}
				}
			Mesh m = new Mesh { vertices = v.ToArray(), uv = uv.ToArray(), triangles = tris.ToArray() };
			// Normals point straight out from the axis and ignore any slope from the bulge.
			m.normals = v.ConvertAll(p => new Vector3(p.x, 0, p.z).normalized).ToArray();
			return m;
		}
	}
}
