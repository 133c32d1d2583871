using UnityEngine;

/// <summary>
/// Przedmiot ze sklepu: glina, farba, wzorek albo ornament, z ceną i teksturami z "_brushes/".
/// Kupiony także wtedy, gdy "ItemKupiony&lt;id&gt;" jest 1.
/// </summary>
public class Materialy : MonoBehaviour
{
	public int id;
	public ShopCategory Kategoria;
	public int Cena;
	public bool Kupiony;
	public bool Farba;

	public string IkonaSklepowaName;
	public string TeksturaName;
	public string[] TeksturaBump;
	public string[] TeksturaBurnedName;

	public int Height = 1;
	public float TilingX = 1.0f;
	public Color Specular = Color.white;
	public float Shines = 0.5f;

	void Awake()
	{
		if (PlayerPrefs.GetInt("ItemKupiony" + id, 0) == 1)
			Kupiony = true;
	}
}
