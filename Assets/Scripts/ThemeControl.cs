using UnityEngine;

/// <summary>
/// Bieżący motyw sceny; przy zmianie może podmienić dzbanek na kole.
/// </summary>
public class ThemeControl : MonoBehaviour
{
	public static ThemeControl instance;

	public Themes theme;

	void Awake()
	{
		instance = this;
	}

	public void SwithTheme(Themes nowy_theme, bool podmien)
	{
		theme = nowy_theme;
		if (podmien)
			PodmienDzbanek();
	}

	public void ManualInit(Themes nowy_theme)
	{
		theme = nowy_theme;
	}

	public void PodmienDzbanek()
	{
		PotterWheel.instance.PodmienDzbanekKolekcja();
	}
}
