using UnityEngine;

/// <summary>
/// Strona zdjęcia: skończony dzbanek trafia do kolekcji i do galerii na zdjęcie; z kolekcji
/// prowadzi do galerii albo do sklepu z wydrukami.
/// </summary>
public class PhotoPage : MonoBehaviour
{
	void onWlotEnd()
	{
		if (PlayerPrefs.GetInt("Printer Mode", 0) == 1)
		{
			PlayerPrefs.SetInt("Printer Mode", 0);
			Application.LoadLevel("PrintShop");
			return;
		}

		if (PlayerPrefs.GetInt("Gallery Mode", 0) == 0)
		{
			// skończony dzbanek do kolekcji, dzbanek roboczy od nowa
			Picker.instance.Save();
			int id = SaveGame.instance.DodajDzbanek(Picker.instance.getSave());
			PlayerPrefs.SetInt("Gallery Dzban ID", id);
			SaveGame.setLastEditedSaveID(id);
			PlayerPrefs.DeleteKey("TempDzban");
			SaveGame.setCreateState(0);
		}
		else
		{
			PlayerPrefs.SetInt("Gallery Dzban ID", Inventory.instance.getCollectionItem().saveID);
		}

		Application.LoadLevel("Gallery");
	}
}
