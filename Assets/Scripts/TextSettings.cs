using UnityEngine;

/// <summary>
/// Tekst napisu z TextManager według textID, w kolorze mColor.
/// </summary>
public class TextSettings : MonoBehaviour
{
	public string textID;
	public Color mColor = Color.white;

	void Awake()
	{
		UpdateLanguage();
	}

	void Update()
	{
		GetComponent<TextMesh>().color = mColor;
	}

	public void UpdateLanguage()
	{
		if (!string.IsNullOrEmpty(textID))
			GetComponent<TextMesh>().text = TextManager.GetStringByID(textID);
	}

	public void FormatText(string arg)
	{
		GetComponent<TextMesh>().text = string.Format(TextManager.GetStringByID(textID), arg);
	}
}
