/*
 * Fetches the daily quest once per day, with the day counted from a fixed start date. The JSON
 * reply gives a picture address, pot data and a reward. The picture is saved as QuestPicture.png
 * before any quest state is written, and OnQuestDataReady fires only after everything is stored.
 * Accepting the quest and getting the reward increment server counters keyed by the day.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Klient serwera zadań dnia: pobiera zadanie nowego dnia (zamówiony dzbanek, obrazek, nagrodę),
/// trzyma je w PlayerPrefs i liczy przyjęcia i sukcesy na serwerze.
/// </summary>
public class QuestsClient : MonoBehaviour
{
	public static QuestsClient singleton;
	public static event Action OnQuestDataReady;

	public string Adres = "http://quests.example/";

	private int quest_day;
	private Texture2D obrazek;

	void Awake()
	{
		singleton = this;
		CalcQuestDay();
	}

	public void CalcQuestDay()
	{
		// Uses the local date, so a session running past local midnight needs CalcQuestDay called
		// again.
		quest_day = (DateTime.Now.Date - new DateTime(2014, 1, 1)).Days;
	}

	public int getQuestDay()
	{
		return quest_day;
	}

	public bool isQuestCached()
	{
		return PlayerPrefs.GetInt("QuestCachedDay", -1) == quest_day;
	}

	public void PrepareQuest()
	{
		if (!isQuestCached())
			StartCoroutine(PobierzZadanie(quest_day));
	}

	IEnumerator PobierzZadanie(int dzien)
	{
		WWW www = new WWW(Adres + "quest?day=" + dzien);
		yield return www;
		// A failed request or a null decode ends the download with nothing cached.
		Hashtable zadanie = string.IsNullOrEmpty(www.error) ? (Hashtable)MiniJSON.jsonDecode(www.text) : null;
		if (zadanie == null)
		{
			Debug.Log("quest: " + www.error);
			yield break;
		}

		WWW picture = new WWW((string)zadanie["picture"]);
		yield return picture;
		if (!string.IsNullOrEmpty(picture.error))
		{
			Debug.Log("quest picture: " + picture.error);
			yield break;
		}
		File.WriteAllBytes(SaveGame.GetMasterPath() + "QuestPicture.png", picture.bytes);
		// Clearing the cached texture makes getQuestImage load the new file on its next call.
		obrazek = null;

		PlayerPrefs.SetString("QuestCachedPot", (string)zadanie["pot"]);
		// The reward arrives as a JSON number (a double) and is truncated, so 12.7 becomes 12.
		SaveGame.QuestReward = (int)(double)zadanie["reward"];
		// The day is stored only after the picture and data are saved, so a failed run leaves
		// isQuestCached false and PrepareQuest tries again.
		PlayerPrefs.SetInt("QuestCachedDay", dzien);
		PlayerPrefs.SetInt("QuestAccepted", 0);
		SaveGame.QuestNewLoaded = 1;
		SaveGame.QuestActiveCompleted = 0;

		if (OnQuestDataReady != null)
			OnQuestDataReady();
	}

	public void AcceptQuest()
	{
		PlayerPrefs.SetInt("QuestAccepted", 1);
		StartCoroutine(Licznik("increment", "quest:" + quest_day + ":accepted_counter", null));
	}

	public bool isQuestAccepted()
	{
		return PlayerPrefs.GetInt("QuestAccepted", 0) == 1;
	}

	public Texture getQuestImage(bool full)
	{
		if (obrazek == null)
			obrazek = SaveGame.GetExternalPNG("QuestPicture");
		return obrazek;
	}

	public void GiveReward()
	{
		SaveGame.changeKapucha(SaveGame.QuestReward);
		StartCoroutine(Licznik("increment", "quest:" + quest_day + ":successful_counter", null));
	}

	public void DisposeQuest()
	{
		PlayerPrefs.DeleteKey("QuestCachedDay");
		PlayerPrefs.SetInt("QuestAccepted", 0);
		SaveGame.QuestActiveCompleted = 0;
		SaveGame.QuestNewLoaded = 0;
	}

	public void GetCounter(string key, Action<int> callback)
	{
		StartCoroutine(Licznik("counter", key, callback));
	}

	IEnumerator Licznik(string polecenie, string key, Action<int> callback)
	{
		WWW www = new WWW(Adres + polecenie + "?key=" + Uri.EscapeDataString(key));
		yield return www;
		int wartosc;
		// The callback runs only for a successful reply whose text parses as an int; otherwise it
		// is skipped.
		if (string.IsNullOrEmpty(www.error) && int.TryParse(www.text, out wartosc) && callback != null)
			callback(wartosc);
	}
}
