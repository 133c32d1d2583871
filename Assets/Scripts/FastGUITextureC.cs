using UnityEngine;

/// <summary>
/// Ikona interfejsu: jej tekstura i kolor (kolor bazowy razy jasność, alfa bez zmian).
/// </summary>
public class FastGUITextureC : MonoBehaviour
{
	public Color Kolor = Color.white;
	private Color orginal_kolor;

	void Awake()
	{
		orginal_kolor = Kolor;
	}

	public Texture texture
	{
		get { return GetComponent<Renderer>().material.mainTexture; }
		set { GetComponent<Renderer>().material.mainTexture = value; }
	}

	public void UpdateColors(float t)
	{
		Color col = Kolor * t;
		col.a = Kolor.a;
		GetComponent<Renderer>().material.color = col;
	}

	void setColor(Color kolor)
	{
		Kolor = kolor;
		UpdateColors(1);
	}

	void restoreColor()
	{
		Kolor = orginal_kolor;
		UpdateColors(1);
	}
}
