using UnityEngine;

/// <summary>
/// Samouczek: krok w "SuperTutorialStep" posuwa się, gdy gracz naciśnie przycisk, na który czeka
/// ten krok; podpowiedź kroku miga, dopóki nic jej nie zasłania.
/// </summary>
public class SuperTutorial : MonoBehaviour
{
	public static SuperTutorial instance;

	public Buttons[] Kroki;
	public FastGUITextureC[] Podpowiedzi;

	private bool migotanie = true;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		int krok = PlayerPrefs.GetInt("SuperTutorialStep", 0);
		for (int i = 0; i != Podpowiedzi.Length; i++)
			Podpowiedzi[i].UpdateColors(i == krok && migotanie ? Mathf.Sin(Time.time * 6) / 2 + 0.5f : 1);
	}

	public void ReportButton(Buttons button)
	{
		int krok = PlayerPrefs.GetInt("SuperTutorialStep", 0);
		if (krok < Kroki.Length && Kroki[krok] == button)
			PlayerPrefs.SetInt("SuperTutorialStep", krok + 1);
	}

	public void ToggleFlashing(bool on)
	{
		migotanie = on;
	}
}
