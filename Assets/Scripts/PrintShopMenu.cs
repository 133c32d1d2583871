/*
 * Runs the print shop scene. Start rebuilds the pot stored under "PrintShopPot" (shape, ornament
 * mesh and paint colours). After that, button presses are forwarded to the PrintShop component,
 * and its upload and price events update the screen. Upload buttons open a popup that the price,
 * texture-success and failure handlers close.
 */
using UnityEngine;
using System.Collections;
using Prime31;

/// <summary>
/// Scena sklepu z wydrukami: dzbanek z "PrintShopPot" z linijką, przyciski rozmiaru, e-maila i
/// wysyłek, okienko w czasie wysyłania, cena i powrót do gry.
/// </summary>
public class PrintShopMenu : MonoBehaviour
{
	public static PrintShopMenu instance;

	public AnimationCurve ButtonEasing;
	public TextMesh UploadingText;
	public TextMesh CenaText;
	public PrintShop Sklep;
	public Linijka Linijka;
	public PopupElement Popup;
	public Transform[] PunktyKontrolne;
	public Texture2D Kolory;
	public Materialy_Ornament[] Ornamenty;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		// Handlers are attached only while enabled and removed in OnDisable, so the shop's events
		// do not reach a disabled menu.
		Sklep.onPriceRecived += CenaOtrzymana;
		Sklep.onUploadModelFailed += WysylanieNieudane;
		Sklep.onUploadTextureSuccessful += UkryjPopup;
		Sklep.onUploadTextureFailed += WysylanieNieudane;
		Sklep.onUploadModelSuccessful += ModelWyslany;
	}

	void OnDisable()
	{
		Sklep.onPriceRecived -= CenaOtrzymana;
		Sklep.onUploadModelFailed -= WysylanieNieudane;
		Sklep.onUploadTextureSuccessful -= UkryjPopup;
		Sklep.onUploadTextureFailed -= WysylanieNieudane;
		Sklep.onUploadModelSuccessful -= ModelWyslany;
	}

	void Start()
	{
		DzbanekSave save = (DzbanekSave)SaveGame.GetObject("PrintShopPot", typeof(DzbanekSave));
		// A missing or unreadable save gives a default pot: eight unit scales, height 0.3 and
		// ornament_id -1.
		if (save == null)
			save = new DzbanekSave();

		// kształt jak w Picker.UpdateHeight
		for (int i = 0; i != PunktyKontrolne.Length; i++)
		{
			// PunktyKontrolne must not outnumber save.Skale, which has eight entries by default.
			// The points sit evenly up the axis; for example, height 0.3 puts point 2 at 0.54.
			PunktyKontrolne[i].localScale = save.Skale[i];
			PunktyKontrolne[i].localPosition = new Vector3(0, i * save.height * 0.9f, 0);
		}
		// ornament jak w Picker.SetMesh
		foreach (Materialy_Ornament ornament in Ornamenty)
			if (ornament.GetComponent<Materialy>().id == save.ornament_id)
				SkinnedMesh.instance.Skora.sharedMesh = ornament.Mesh;
		SkinnedMesh.instance.Init();
		SkinnedMesh.instance.Freeze();

		// Writes the saved colours into Kolory, then copies that texture into the shop's KolorX
		// target.
		SaveGame.WpiszFarby(Kolory, save.save_farby);
		Graphics.Blit(Kolory, Sklep.KolorX);

		Sklep.SetOrnamentID(save.ornament_id);
		Linijka.Show(save.height);
		CenaText.text = string.Empty;
	}

	public void HandleButton(Buttons button_id)
	{
		switch (button_id)
		{
			// Size index and ruler scale go together: 0 with 0.5, 1 with 1.0, and 2 with 1.5.
			case Buttons.PrintSizeS: Rozmiar(0, 0.5f); break;
			case Buttons.PrintSizeM: Rozmiar(1, 1.0f); break;
			case Buttons.PrintSizeL: Rozmiar(2, 1.5f); break;
			case Buttons.PrintEmail: Sklep.MakeFullZip(); break;
			case Buttons.PrintUploadModel: PokazPopup(); Sklep.UploadModel(); break;
			case Buttons.PrintUploadTexture: PokazPopup(); Sklep.UploadTexture(); break;
			case Buttons.PrintUploadWeb: Sklep.UploadDesignWeb(); break;
			case Buttons.Back: ExitToGame(); break;
		}
	}

	void Rozmiar(int size, float skala)
	{
		Sklep.UpdateSize(size);
		Linijka.ChangeHeight(skala);
	}

	void PokazPopup()
	{
		Popup.gameObject.SetActiveRecursively(true);
		Popup.Show();
	}

	void UkryjPopup()
	{
		Popup.Hide();
	}

	void ModelWyslany()
	{
		UploadingText.text = "PRICING...";
	}

	void CenaOtrzymana(string odpowiedz)
	{
		Hashtable cena = MiniJSON.jsonDecode(odpowiedz) as Hashtable;
		// Uses the raw reply when it does not decode to a Hashtable with a price key. Otherwise a
		// price of 12 in EUR shows as "12 EUR".
		CenaText.text = cena != null && cena.ContainsKey("price") ? cena["price"] + " " + cena["currency"] : odpowiedz;
		UkryjPopup();
	}

	void WysylanieNieudane()
	{
		EtceteraAndroid.showAlert("Uploading", "The upload failed.", "OK");
		UkryjPopup();
	}

	public void ExitToGame()
	{
		PlayerPrefs.SetInt("Start In Collection", 1);
		Application.LoadLevel("Pottery");
	}
}
