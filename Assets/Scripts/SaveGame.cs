/*
 * Keeps persistent game state in PlayerPrefs behind static properties, each with its own key and
 * default. Collection pots are stored as XML under "Dzban<id>", and their ids as a comma-separated
 * list in "DzbanyIDs". New ids come from a counter that only grows, so a deleted id is not reused.
 * Thumbnails are PNG files in the persistent data folder. The instance also holds which collection
 * pot PotterWheel should load next.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Prime31;

/// <summary>
/// Stan gry w PlayerPrefs: postęp poczty i zadań, pieniądze (Kapucha), stan tworzenia, kolekcja
/// dzbanków (zapisy "Dzban&lt;id&gt;", lista id i miniatury PNG) oraz zapis obiektów jako XML.
/// </summary>
public class SaveGame : MonoBehaviour
{
	public static SaveGame instance;

	public int MaxDzbaneksNo = 12;

	public static event Action<int> onKapuchaChanged;

	private int sheduled_dzban = -1;

	void Awake()
	{
		instance = this;
	}

	#region Postep
	// ReadedMail -1: żaden mail nie był jeszcze przeczytany.
	public static int MaxMail { get { return PlayerPrefs.GetInt("MaxMail", 0); } set { PlayerPrefs.SetInt("MaxMail", value); } }
	public static int ReadedMail { get { return PlayerPrefs.GetInt("ReadedMail", -1); } set { PlayerPrefs.SetInt("ReadedMail", value); } }
	public static int FirstEmail { get { return PlayerPrefs.GetInt("FirstEmail", 0); } set { PlayerPrefs.SetInt("FirstEmail", value); } }
	public static int isMailReplied { get { return PlayerPrefs.GetInt("isMailReplied", 0); } set { PlayerPrefs.SetInt("isMailReplied", value); } }
	public static int ReplyEmail { get { return PlayerPrefs.GetInt("ReplyEmail", 0); } set { PlayerPrefs.SetInt("ReplyEmail", value); } }
	public static int SentDzbaneksNo { get { return PlayerPrefs.GetInt("SentDzbaneksNo", 0); } set { PlayerPrefs.SetInt("SentDzbaneksNo", value); } }
	public static int SoldDzbaneksNo { get { return PlayerPrefs.GetInt("SoldDzbaneksNo", 0); } set { PlayerPrefs.SetInt("SoldDzbaneksNo", value); } }
	public static int PaintedDzbaneksNo { get { return PlayerPrefs.GetInt("PaintedDzbaneksNo", 0); } set { PlayerPrefs.SetInt("PaintedDzbaneksNo", value); } }
	public static int PublishedDzbaneksNo { get { return PlayerPrefs.GetInt("PublishedDzbaneksNo", 0); } set { PlayerPrefs.SetInt("PublishedDzbaneksNo", value); } }
	public static int QuestNewLoaded { get { return PlayerPrefs.GetInt("QuestNewLoaded", 0); } set { PlayerPrefs.SetInt("QuestNewLoaded", value); } }
	public static int QuestNewReply { get { return PlayerPrefs.GetInt("QuestNewReply", 0); } set { PlayerPrefs.SetInt("QuestNewReply", value); } }
	public static int QuestActiveCompleted { get { return PlayerPrefs.GetInt("QuestActiveCompleted", 0); } set { PlayerPrefs.SetInt("QuestActiveCompleted", value); } }
	public static int QuestReplyLos { get { return PlayerPrefs.GetInt("QuestReplyLos", 0); } set { PlayerPrefs.SetInt("QuestReplyLos", value); } }
	public static int QuestReward { get { return PlayerPrefs.GetInt("QuestReward", 0); } set { PlayerPrefs.SetInt("QuestReward", value); } }
	/// <summary>
	/// Defaults to the Wzorki category number; Inventory.FillWzorkiSelector compares item
	/// categories with it.
	/// </summary>
	public static int SelectedBrushCategory { get { return PlayerPrefs.GetInt("SelectedBrushCategory", (int)ShopCategory.Wzorki); } set { PlayerPrefs.SetInt("SelectedBrushCategory", value); } }
	public static int SoundONOFF { get { return PlayerPrefs.GetInt("SoundONOFF", 1); } set { PlayerPrefs.SetInt("SoundONOFF", value); } }
	#endregion

	#region Kapucha
	public static int getKapucha()
	{
		return PlayerPrefs.GetInt("Kapucha", 0);
	}

	public static void changeKapucha(int delta)
	{
		// Reads, adds and writes with no bounds, so a large negative delta leaves a negative
		// balance. Listeners receive the new total.
		PlayerPrefs.SetInt("Kapucha", getKapucha() + delta);
		if (onKapuchaChanged != null)
			onKapuchaChanged(getKapucha());
	}
	#endregion

	#region Przedmioty
	static int Posiadane(ShopCategory kategoria)
	{
		int ile = 0;
		// Needs Inventory.instance with Przedmioty already filled, which means Inventory.Awake has
		// to run first.
		foreach (Materialy m in Inventory.instance.Przedmioty)
			if (m.Kategoria == kategoria && m.Kupiony) ile++;
		return ile;
	}

	public static int FarbyNo { get { return Posiadane(ShopCategory.Farby); } }
	public static int WzorkiNo { get { return Posiadane(ShopCategory.Wzorki); } }
	public static int OrnamentsNo { get { return Posiadane(ShopCategory.Ornaments); } }

	/// <summary>
	/// 1 gdy każdy przedmiot ze sklepu jest kupiony.
	/// </summary>
	public static int IsAllItems()
	{
		// Dummy items are skipped, so with no other items the result is 1.
		foreach (Materialy m in Inventory.instance.Przedmioty)
			if (m.Kategoria != ShopCategory.Dummy && !m.Kupiony) return 0;
		return 1;
	}
	#endregion

	public static int getCreateState()
	{
		return PlayerPrefs.GetInt("CreateState", 0);
	}

	public static void setCreateState(int state)
	{
		PlayerPrefs.SetInt("CreateState", state);
	}

	public static bool ShowNoInternetAlert()
	{
		// Returns true only when there is no network and the alert has been shown, so callers can
		// stop early.
		if (Application.internetReachability != NetworkReachability.NotReachable)
			return false;
		EtceteraAndroid.showAlert("No internet", "Please connect to the internet and try again.", "OK");
		return true;
	}

	#region Obiekty
	public static void SetObject(string key, object value)
	{
		StringWriter writer = new StringWriter();
		// The serializer is built from the runtime type of value, so a null value throws here.
		new XmlSerializer(value.GetType()).Serialize(writer, value);
		PlayerPrefs.SetString(key, writer.ToString());
	}

	public static object GetObject(string key, Type type)
	{
		if (!PlayerPrefs.HasKey(key))
			return null;
		// XmlSerializer reports bad or mismatched XML as InvalidOperationException, so such data
		// gives null, just like a missing key.
		try
		{
			return new XmlSerializer(type).Deserialize(new StringReader(PlayerPrefs.GetString(key)));
		}
		catch (InvalidOperationException)
		{
			return null;
		}
	}
	#endregion

	#region Kolekcja
	static List<int> Dzbany()
	{
		List<int> ids = new List<int>();
		// Empty entries are dropped, so an empty or missing list gives no ids. Each remaining
		// entry must parse as an int.
		foreach (string s in PlayerPrefs.GetString("DzbanyIDs", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			ids.Add(int.Parse(s));
		return ids;
	}

	static void ZapiszDzbany(List<int> ids)
	{
		PlayerPrefs.SetString("DzbanyIDs", string.Join(",", ids));
	}

	public int getSavedDzbaneksNo()
	{
		return Dzbany().Count;
	}

	/// <summary>
	/// Dodaje skończony dzbanek do kolekcji pod kolejnym id i zwraca to id.
	/// </summary>
	public int DodajDzbanek(DzbanekSave save)
	{
		// Example: with NextDzbanID at 5, the pot is saved as "Dzban5", 5 is appended to
		// DzbanyIDs, and the counter becomes 6.
		int id = getSaveID();
		SetObject("Dzban" + id, save);
		List<int> ids = Dzbany();
		ids.Add(id);
		ZapiszDzbany(ids);
		PlayerPrefs.SetInt("NextDzbanID", id + 1);
		return id;
	}

	public void DeleteDzbanek(int saveID)
	{
		List<int> ids = Dzbany();
		// Removing an id that is not in the list leaves the list as it was. File.Delete does not
		// throw when the PNG file is absent.
		ids.Remove(saveID);
		ZapiszDzbany(ids);
		PlayerPrefs.DeleteKey("Dzban" + saveID);
		File.Delete(GetMasterPath() + "Dzban" + saveID + ".png");
	}

	public void FillCollectionSelector(MenuSelector selector)
	{
		selector.ClearSelector();
		foreach (int id in Dzbany())
			selector.AddCollectionItem(id);
	}

	public int getLastCollectionID()
	{
		List<int> ids = Dzbany();
		// Ids are appended in creation order, so the last one is the newest; -1 means the
		// collection is empty.
		return ids.Count > 0 ? ids[ids.Count - 1] : -1;
	}

	// -1 to dzbanek roboczy (TempDzban).
	public void SheduleLoadCollectionDzban(int id)
	{
		// Held only in memory, not in PlayerPrefs.
		sheduled_dzban = id;
	}

	public int getSheduledDzban()
	{
		return sheduled_dzban;
	}

	public static int getSaveID()
	{
		return PlayerPrefs.GetInt("NextDzbanID", 0);
	}

	public static int getLastEditedSaveID()
	{
		return PlayerPrefs.GetInt("LastEditedSaveID", -1);
	}

	public static void setLastEditedSaveID(int id)
	{
		PlayerPrefs.SetInt("LastEditedSaveID", id);
	}

	public static string GetMasterPath()
	{
		return Application.persistentDataPath + "/";
	}

	public static Texture2D GetExternalPNG(string name)
	{
		string path = GetMasterPath() + name + ".png";
		if (!File.Exists(path))
			return null;
		// LoadImage replaces the initial 2x2 size with the image's own size.
		Texture2D tekstura = new Texture2D(2, 2);
		tekstura.LoadImage(File.ReadAllBytes(path));
		return tekstura;
	}
	#endregion

	/// <summary>
	/// Farby zapisu w teksturze kolorów: farby[i] w wierszach 2i i 2i+1.
	/// </summary>
	public static void WpiszFarby(Texture2D kolory, Color[] farby)
	{
		// Each colour fills two full rows, so the texture needs at least twice as many rows as
		// there are colours; 32 colours use rows 0 to 63.
		for (int i = 0; i != farby.Length; i++)
		{
			for (int x = 0; x != kolory.width; x++)
			{
				kolory.SetPixel(x, i * 2, farby[i]);
				kolory.SetPixel(x, i * 2 + 1, farby[i]);
			}
		}
		// Without Apply the changed pixels would not show; the false argument skips rebuilding
		// mipmaps.
		kolory.Apply(false);
	}

	/// <summary>
	/// Przywraca na dzbanek farby zapisu (save_farby[i] do wierszy 2i i 2i+1) i jego wzorki.
	/// </summary>
	public void loadHistory(DzbanekSave save)
	{
		WpiszFarby(Picker.instance.TeksturaKolorow, save.save_farby);

		for (int j = 0; j != save.save_wzorkow.Length; j++)
			Picker.instance.MakeSaveWzorek(j, save.save_wzorkow[j].material_id, save.save_wzorkow[j].pasek_y);

		// Bake runs last so that its blit sees the colours and patterns written above.
		BakeCamera.instance.Bake();
	}
}
