/*
 * Deforms a pot mesh by its control points and keeps the result as a separate frozen mesh. Init
 * must run before Freeze, because it records each skin vertex's height as a fractional index along
 * the control points. Freeze then scales x and z by the interpolated control-point scale and takes
 * y from the interpolated control-point height.
 */
using UnityEngine;

/// <summary>
/// Skóra dzbanka: wiąże siatkę z punktami kontrolnymi i zamraża ją w odkształconym kształcie
/// (promień wierzchołka razy skala punktów na jego wysokości).
/// </summary>
public class SkinnedMesh : MonoBehaviour
{
	public static SkinnedMesh instance;

	public SkinnedMeshRenderer Skora;
	public MeshFilter Zamrozony;
	public Transform[] PunktyKontrolne;

	[HideInInspector]
	public int[] Szew;
	[HideInInspector]
	public Bounds bounds;

	private Mesh siatka;
	private float[] pozycje; // miejsce wierzchołka między punktami, od 0 do liczby punktów - 1

	void Awake()
	{
		instance = this;
	}

	public void Init()
	{
		siatka = Skora.sharedMesh;
		float gora = siatka.bounds.max.y;
		pozycje = new float[siatka.vertices.Length];
		// Example: with 8 control points and a mesh top at y 2, a vertex at y 1 gets index 1 / 2 *
		// 7 = 3.5. A mesh with nothing above y 0 puts every vertex at 0.
		for (int i = 0; i != pozycje.Length; i++)
			pozycje[i] = gora > 0 ? siatka.vertices[i].y / gora * (PunktyKontrolne.Length - 1) : 0;
	}

	public void Freeze()
	{
		Vector3[] wierzcholki = new Vector3[pozycje.Length];
		for (int i = 0; i != wierzcholki.Length; i++)
		{
			int a = Mathf.Clamp(Mathf.FloorToInt(pozycje[i]), 0, PunktyKontrolne.Length - 1);
			int b = Mathf.Min(a + 1, PunktyKontrolne.Length - 1);
			float t = pozycje[i] - a;
			// At index 3.5, a is 3, b is 4 and t is 0.5. The top vertex at index 7 uses point 7
			// for both ends.
			Vector3 skala = Vector3.Lerp(PunktyKontrolne[a].localScale, PunktyKontrolne[b].localScale, t);
			float y = Mathf.Lerp(PunktyKontrolne[a].localPosition.y, PunktyKontrolne[b].localPosition.y, t);
			Vector3 v = siatka.vertices[i];
			wierzcholki[i] = new Vector3(v.x * skala.x, y, v.z * skala.z);
		}

		Mesh zamrozona = new Mesh();
		zamrozona.vertices = wierzcholki;
		zamrozona.normals = siatka.normals;
		zamrozona.uv = siatka.uv;
		zamrozona.triangles = siatka.triangles;
		Zamrozony.mesh = zamrozona;
		bounds = zamrozona.bounds;
	}
}
