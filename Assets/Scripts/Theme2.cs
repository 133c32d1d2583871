using UnityEngine;

/// <summary>
/// Tła galerii: widoczne jest jedno dziecko naraz, nextTheme pokazuje następne.
/// </summary>
public class Theme2 : MonoBehaviour
{
	public static Theme2 instance;

	private int aktualne;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Pokaz();
	}

	public void nextTheme()
	{
		aktualne = (aktualne + 1) % transform.childCount;
		Pokaz();
	}

	void Pokaz()
	{
		for (int i = 0; i != transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(i == aktualne);
	}
}
