// Stand-in for Unity's rendering types. Nothing is drawn: cameras convert between screen and world,
// renderers and materials hold their properties, textures hold pixels (PNG in and out), meshes
// hold vertices. Camera.Render fills its target with the background colour.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	/// <summary>
	/// Screen, camera, renderer, material, texture and mesh types that hold the state the game
	/// reads and writes, with pixels kept in plain colour arrays.
	/// </summary>
	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1);
		public RenderTexture targetTexture { get; set; }

		public static Camera main
		{
			get
			{
				foreach (Component c in Engine.FindComponents(typeof(Camera)))
					if (c.tag == "MainCamera" && ((Camera)c).enabled) return (Camera)c;
				return null;
			}
		}

		float Width { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float Height { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		float HalfHeight(float depth) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.PI / 360f) * depth; }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z), w = h * Width / Height;
			Vector3 local = new Vector3((position.x / Width * 2 - 1) * w, (position.y / Height * 2 - 1) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z), w = h * Width / Height;
			return new Vector3((local.x / w + 1) / 2 * Width, (local.y / h + 1) / 2 * Height, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Width, position.y * Height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic)
				return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1)) - transform.position);
		}

		public void Render()
		{
			if (targetTexture != null) targetTexture.Fill(backgroundColor);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] sharedMaterials = new Material[] { new Material() };
		bool ownMaterials;

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return sharedMaterials[0]; } set { sharedMaterials[0] = value; } }
		public Material material { get { return materials[0]; } set { sharedMaterials[0] = value; } }

		// As in Unity, the first use of material(s) gives the renderer its own copies.
		public Material[] materials
		{
			get
			{
				if (!ownMaterials)
				{
					ownMaterials = true;
					for (int i = 0; i != sharedMaterials.Length; i++) sharedMaterials[i] = new Material(sharedMaterials[i]);
				}
				// The internal array itself is returned, so writing an element changes the
				// renderer. Unity returns a new array that must be assigned back.
				return sharedMaterials;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public void BakeMesh(Mesh mesh) { mesh.CopyFrom(sharedMesh); }
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public sealed class Mesh : Object
	{
		/// <summary>
		/// These are public arrays, so editing an element changes the mesh, whereas Unity's getters
		/// hand out copies.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}

		public void MarkDynamic() { }

		internal void CopyFrom(Mesh other)
		{
			if (other == null) return;
			vertices = (Vector3[])other.vertices.Clone();
			normals = (Vector3[])other.normals.Clone();
			uv = (Vector2[])other.uv.Clone();
			triangles = (int[])other.triangles.Clone();
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			floats = new Dictionary<string, float>(source.floats);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
	}

	public sealed class Shader : Object
	{
		public static readonly HashSet<string> keywords = new HashSet<string>();
		public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
	}

	public class Texture : Object
	{
		protected Color[] pixels;
		public int width { get; protected set; }
		public int height { get; protected set; }
		public float mipMapBias { get; set; }

		protected void Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color[w * h];
		}

		internal void Fill(Color c) { for (int i = 0; i != pixels.Length; i++) pixels[i] = c; }
		internal Color[] Pixels { get { return pixels; } }
	}

	public enum TextureFormat { RGB24, RGBA32, ARGB32 }

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Resize(width, height); }

		/// <summary>
		/// Out-of-range coordinates are clamped here. Unity wraps them instead when the texture's
		/// wrap mode is Repeat.
		/// </summary>
		int Index(int x, int y) { return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1); }
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j != blockHeight; j++)
				for (int i = 0; i != blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		/// <summary>
		/// Empty. Unity uploads the changes to the GPU, but here the pixel array is the only copy,
		/// so SetPixel results show at once.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			// With no active render texture nothing is read, whereas Unity then reads from the
			// screen.
			if (from == null) return;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					SetPixel(destX + i, destY + j, from.Pixels[((int)source.y + j) * from.width + (int)source.x + i]);
		}

		byte[] Bytes()
		{
			byte[] data = new byte[width * height * 4];
			for (int y = 0; y != height; y++)
				for (int x = 0; x != width; x++)
				{
					Color c = pixels[(height - 1 - y) * width + x];
					int o = (y * width + x) * 4;
					data[o] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255);
					data[o + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255);
					data[o + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255);
					data[o + 3] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255);
				}
			return data;
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream ms = new MemoryStream();
			new ImageWriter().WritePng(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}

		public byte[] EncodeToJPG(int quality)
		{
			MemoryStream ms = new MemoryStream();
			new ImageWriter().WriteJpg(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
			return ms.ToArray();
		}

		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(image.Width, image.Height);
			for (int y = 0; y != height; y++)
				for (int x = 0; x != width; x++)
				{
					int o = (y * width + x) * 4;
					pixels[(height - 1 - y) * width + x] = new Color(image.Data[o] / 255f, image.Data[o + 1] / 255f, image.Data[o + 2] / 255f, image.Data[o + 3] / 255f);
				}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { Resize(width, height); }

		public static RenderTexture active { get; set; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		/// <summary>
		/// GetTemporary always makes a new texture, and releasing it marks it destroyed, so it then
		/// tests false. Unity pools temporary textures and may hand one out again.
		/// </summary>
		public static void ReleaseTemporary(RenderTexture temp) { temp.destroyed = true; }
	}

	public static class Graphics
	{
		/// <summary>Copies a texture's pixels into the target, scaled to its size.</summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
			// Samples the nearest pixel. Unlike Unity, it does not set RenderTexture.active to the
			// target.
			for (int y = 0; y != dest.height; y++)
				for (int x = 0; x != dest.width; x++)
					dest.Pixels[y * dest.width + x] = source.Pixels[(y * source.height / dest.height) * source.width + x * source.width / dest.width];
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}
