/*
 * Shows a saved pot photo as a thumbnail and uploads that PNG from the persistent data folder as a
 * form, along with the stored user id and name. It then calls GameMenu's success or error
 * callback, if one is set. OpenNormal has to run first, because it sets the file name that Wyslij
 * reads.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Strona wysyłania zdjęcia dzbanka na portal społeczności.
/// </summary>
public class ComunityPage : MonoBehaviour
{
	public Renderer Miniatura;
	public string Adres = "http://www.pottery-portal.example/upload";

	private string zdjecie;

	void OpenNormal(string nazwa)
	{
		zdjecie = nazwa;
		Miniatura.material.SetTexture("_MainTex", SaveGame.GetExternalPNG(nazwa));
	}

	void SendToComunity()
	{
		StartCoroutine(Wyslij());
	}

	IEnumerator Wyslij()
	{
		string plik = SaveGame.GetMasterPath() + zdjecie + ".png";

		WWWForm form = new WWWForm();
		form.AddField("FBUID", PlayerPrefs.GetString("FBUID"));
		form.AddField("FBNAME", PlayerPrefs.GetString("FBNAME"));
		// A missing file still sends the request, with an empty photo part.
		form.AddBinaryData("photo", File.Exists(plik) ? File.ReadAllBytes(plik) : new byte[0], zdjecie + ".png");

		WWW www = new WWW(Adres, form);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			if (GameMenu.onComunitySendSuccess != null)
				GameMenu.onComunitySendSuccess();
		}
		else
		{
			Debug.Log(www.error);
			if (GameMenu.onComunitySendError != null)
				GameMenu.onComunitySendError();
		}
	}
}
