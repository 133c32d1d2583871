/*
 * Turns text IDs into strings of the selected language. The stored language index points into the
 * language order array. The table is loaded from resources on first lookup and again whenever that
 * index changes, falling back to English when the language's asset doesn't load. Selecting a
 * language stores its index, refreshes every TextSettings object and updates the menu's flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Teksty gry z "_texts/&lt;język&gt;" (linie "ID=tekst", \n to nowa linia). Brakujący język
/// bierze tekst angielski.
/// </summary>
public static class TextManager
{
	// kolejność przycisków języków
	private static readonly SystemLanguage[] Jezyki = {
		SystemLanguage.English, SystemLanguage.French, SystemLanguage.Italian, SystemLanguage.Polish,
		SystemLanguage.German, SystemLanguage.Chinese, SystemLanguage.Japanese, SystemLanguage.Spanish,
		SystemLanguage.Russian, SystemLanguage.Korean, SystemLanguage.Portuguese, SystemLanguage.Arabic };

	private static Dictionary<string, string> teksty;
	private static int wczytany_jezyk = -1;

	public static int selected_language_id
	{
		get { return PlayerPrefs.GetInt("Language", 0); }
	}

	static Dictionary<string, string> Wczytaj(SystemLanguage jezyk)
	{
		TextAsset plik = (TextAsset)Resources.Load("_texts/" + jezyk.ToString(), typeof(TextAsset));
		if (plik == null)
			return null;
		Dictionary<string, string> tabela = new Dictionary<string, string>();
		foreach (string linia in plik.text.Split('\n'))
		{
			int rowna = linia.IndexOf('=');
			// Lines need at least one character before the '=' and must not start with '#'. The
			// key is trimmed and the value only loses a trailing carriage return. A later
			// duplicate key overwrites an earlier one.
			if (rowna > 0 && !linia.StartsWith("#"))
				tabela[linia.Substring(0, rowna).Trim()] = linia.Substring(rowna + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
		return tabela;
	}

	public static string GetStringByID(string id)
	{
		if (wczytany_jezyk != selected_language_id || teksty == null)
		{
			wczytany_jezyk = selected_language_id;
			teksty = Wczytaj(Jezyki[wczytany_jezyk]) ?? Wczytaj(SystemLanguage.English);
		}
		string tekst;
		if (id != null && teksty.TryGetValue(id, out tekst))
			return tekst;
		// A null or unknown ID gives an empty string rather than an error.
		return string.Empty;
	}

	public static void SelectLanguage(SystemLanguage language)
	{
		PlayerPrefs.SetInt("Language", Array.IndexOf(Jezyki, language));

		foreach (TextSettings t in UnityEngine.Object.FindObjectsOfType(typeof(TextSettings)))
			t.UpdateLanguage();

		GameMenu.instance.SelectedLanguageIndicator.ChangeFlag(selected_language_id);
	}
}
