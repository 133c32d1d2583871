using UnityEngine;

/// <summary>
/// Aukcja: sprzedaje wybrany dzbanek z kolekcji za Cena i pokazuje cenę w SoldText.
/// </summary>
public class Sell : MonoBehaviour
{
	public GameObject SoldText;
	public int Cena = 50;

	void EnterAuction(bool natychmiast)
	{
		int id = Inventory.instance.getCollectionItem().saveID;

		SaveGame.changeKapucha(Cena);
		SaveGame.SoldDzbaneksNo++;
		SaveGame.instance.DeleteDzbanek(id);

		// na kole zostanie ostatni dzbanek z kolekcji
		SaveGame.instance.SheduleLoadCollectionDzban(SaveGame.instance.getLastCollectionID());
		SaveGame.setLastEditedSaveID(SaveGame.instance.getLastCollectionID());

		((TextMesh)SoldText.GetComponent(typeof(TextMesh))).text = "+" + Cena.ToString();
		((AudioSource)SoldText.GetComponent(typeof(AudioSource))).Play();
	}
}
