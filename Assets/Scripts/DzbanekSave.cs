using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Zapis dzbanka: kształt (Skale, height), glina, ornament, farby (32 pasy) i wzorki (32 pasy) z
/// historią do cofania. SaveGame trzyma go jako XML.
/// </summary>
[Serializable]
public class DzbanekSave
{
	public int version = 1;
	public float height = 0.3f;
	public int glinka_id;
	public int ornament_id = -1;
	public int bump_id;
	public bool history_updated;

	public Vector3[] Skale;
	public Color[] save_farby = new Color[32];
	public PasekWzorkow[] save_wzorkow = new PasekWzorkow[32];

	public List<Color[]> historia_farby = new List<Color[]>();
	public List<PasekWzorkow[]> historia_wzorkow = new List<PasekWzorkow[]>();

	public DzbanekSave()
	{
		Skale = new Vector3[8];
		for (int i = 0; i != Skale.Length; i++)
			Skale[i] = Vector3.one;

		for (int i = 0; i != save_wzorkow.Length; i++)
			save_wzorkow[i] = new PasekWzorkow();
	}
}
