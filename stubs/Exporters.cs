// Stand-ins for two helpers the print shop uses: JPGEncoder (a texture's pixels as JPEG, through
// StbImageWriteSharp) and ObjExporter (a mesh as Wavefront OBJ text).
using System.Globalization;
using System.Text;
using UnityEngine;

public class JPGEncoder
{
	readonly Texture2D texture;
	readonly float quality;
	byte[] bytes;

	public JPGEncoder(Texture2D texture, float quality)
	{
		this.texture = texture;
		this.quality = quality;
	}

	public void doEncoding() { bytes = texture.EncodeToJPG((int)quality); }
	public byte[] GetBytes() { return bytes; }
}

public class ObjExporter
{
	public static string MeshToString(MeshFilter mf, float scale)
	{
		Mesh m = mf.mesh;
		StringBuilder sb = new StringBuilder("g " + mf.name + "\n");
		CultureInfo c = CultureInfo.InvariantCulture;
		foreach (Vector3 v in m.vertices) sb.Append(string.Format(c, "v {0} {1} {2}\n", v.x * scale, v.y * scale, v.z * scale));
		foreach (Vector3 n in m.normals) sb.Append(string.Format(c, "vn {0} {1} {2}\n", n.x, n.y, n.z));
		foreach (Vector2 uv in m.uv) sb.Append(string.Format(c, "vt {0} {1}\n", uv.x, uv.y));
		for (int i = 0; i + 2 < m.triangles.Length; i += 3)
			sb.Append(string.Format("f {0}/{0}/{0} {1}/{1}/{1} {2}/{2}/{2}\n", m.triangles[i] + 1, m.triangles[i + 1] + 1, m.triangles[i + 2] + 1));
		return sb.ToString();
	}
}
