using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ornament: siatka dzbanka z uszami (lub inna) i jej szew.
/// </summary>
public class Materialy_Ornament : MonoBehaviour
{
	public Mesh Mesh;

	/// <summary>
	/// Szew siatki toczonej: indeksy wierzchołków leżących na półpłaszczyźnie x &gt;= 0, z = 0.
	/// </summary>
	public int[] GetSzew()
	{
		List<int> szew = new List<int>();
		for (int i = 0; i != Mesh.vertices.Length; i++)
			if (Mathf.Abs(Mesh.vertices[i].z) < 0.0001f && Mesh.vertices[i].x >= 0)
				szew.Add(i);
		return szew.ToArray();
	}
}
