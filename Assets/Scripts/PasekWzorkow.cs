using System;

/// <summary>
/// Jeden pas wzorków: który wzorek (material_id, -1 to brak) i który jego wycinek (pasek_y).
/// </summary>
[Serializable]
public class PasekWzorkow
{
	public int material_id = -1;
	public int pasek_y;
}
