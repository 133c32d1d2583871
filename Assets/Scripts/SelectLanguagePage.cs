/*
 * Spawns the Korean font fix prefab on Start and, each time the page starts entering, shows the
 * Korean button only when the "Korean Available" PlayerPrefs flag is non-zero.
 */
using UnityEngine;

public class SelectLanguagePage : MonoBehaviour {

    public GameObject KoreanButton;
    public GameObject KoreanFontFixPrefab;
	
	void Start () {
        Instantiate(KoreanFontFixPrefab);

    }

    void onWlotStart()
    {

        if (PlayerPrefs.GetInt("Korean Available", 0) == 0)
        {
            KoreanButton.SetActive(false);
        }
        else
        {
            KoreanButton.SetActive(true);
        }
    }
}
