/*
 * Checks the print shop scene, reached from a collection that holds one saved pot. It covers the
 * size choice, the zip sent by mail, uploads and prices from Runner.Server, the popup and the
 * camera drag. AtThePrintShop writes pot 0 as the only and last edited pot, with height 0.6 and an
 * optional ornament, and then opens the collection and the print shop.
 */
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class PrintShopTests
{
	static Play AtThePrintShop(int ornament = -1)
	{
		Play p = new Play(("DzbanyIDs", "0"), ("LastEditedSaveID", 0), ("Dzban0", Play.Xml(new DzbanekSave { height = 0.6f, ornament_id = ornament })));
		p.Do("press YourCollection; wait 1.5; press PrintShop; wait 2");
		return p;
	}

	/// <summary>
	/// Single throws when the scene holds no PrintShop or more than one.
	/// </summary>
	static PrintShop Shop() { return Object.FindObjectsOfType(typeof(PrintShop)).Cast<PrintShop>().Single(); }

	[Fact]
	public void APotIsSizedMailedUploadedPricedAndCheckedOut()
	{
		using Play p = AtThePrintShop();
		Assert.Equal("scene PrintShop", p.Show().Split('\n')[0]);
		// The default size label reads 6 cm / 3 "; after PrintSizeL it reads 10 cm / 4 ", and the
		// logo material switches to PrintLogoL.
		Assert.Contains("\"6 cm / 3 \"\"", p.Line("texts"));
		p.Do("press PrintSizeL; wait 1");
		Assert.Contains("\"10 cm / 4 \"\"", p.Line("texts"));
		Assert.Equal("PrintLogoL", Shop().Dzbanek.GetComponent<Renderer>().materials[1].GetTexture("_MainTex").name);

		p.Do("press PrintEmail");
		// The mail line in the log names the zip under temporaryCachePath as its attachment.
		Assert.Contains("email: Let's Create Pottery attachment " + Path.Combine(Application.temporaryCachePath, "pottery.zip"), p.Log.ToString());

		TextMesh uploading = PrintShopMenu.instance.UploadingText;
		string seen = "";
		p.Do("press PrintUploadModel");
		// Polls 40 single frames and records the label whenever it is active, so a briefly shown
		// UPLOADING... is still caught.
		for (int i = 0; i != 40; i++) { p.Do("frames 1"); if (uploading.gameObject.activeInHierarchy) seen += uploading.text + ";"; }
		Assert.Contains("UPLOADING...", seen);
		Assert.Matches("^[0-9.]+ EUR$", PrintShopMenu.instance.CenaText.text);
		PopupElement popup = PrintShopMenu.instance.Popup;
		Assert.False(popup.gameObject.activeSelf);
		// Show is called two frames into the fade-out, and Hide is called again half a second
		// later. Another half second after that, the popup must be inactive.
		popup.gameObject.SetActiveRecursively(true);
		popup.Hide();
		p.Do("frames 2");
		popup.Show(); // during the fade-out
		p.Do("wait 0.5");
		popup.Hide();
		p.Do("wait 0.5");
		Assert.False(popup.gameObject.activeSelf);

		// A culture with a comma decimal separator is set for the uploads and the device culture
		// is put back afterwards. The URL must still end in scale=1.5 with a dot, the scale of
		// size L chosen earlier.
		CultureInfo device = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ","; // a locale that writes 1,5
		p.Do("press PrintUploadTexture; wait 1.5; press PrintUploadWeb; wait 1.5");
		CultureInfo.CurrentCulture = device;
		Assert.Matches("^http://www.sculpteo.com/en/embed/redirect/[0-9a-f]{32}\\?affiliate=pottery&click=cart&scale=1\\.5$", Application.OpenedURLs[0]);
		Assert.Matches("^http://www.sculpteo.com/gallery/design/ext/[0-9a-f]{32}$", Application.OpenedURLs[1]);

		// A horizontal drag must rotate the camera's parent.
		Quaternion before = Camera.main.transform.parent.rotation;
		p.Do("drag 300 400 600 400 0.5");
		Assert.NotEqual(before.y, Camera.main.transform.parent.rotation.y);
		p.Do("press Back; wait 2");
		Assert.Equal("Collection", p.Menu());
	}

	[Fact]
	public void TheZipHoldsTheModelScaledForTheSizeWithItsMaterialTextureAndLogo()
	{
		using Play p = AtThePrintShop(1001);
		// x0 is read from the first vertex before export, so the loop can compare it with each
		// scaled copy in the zip.
		float x0 = Shop().mf.mesh.vertices[0].x;
		// For example, size L exports x0 * 1.83 * 1.5 = x0 * 2.745 and a logo 16 pixels wide.
		foreach ((string size, float scale, int logo) in new[] { ("S", 0.5f, 4), ("M", 1f, 8), ("L", 1.5f, 16) })
		{
			p.Do("press PrintSize" + size + "; press PrintEmail");
			using ZipArchive zip = ZipFile.OpenRead(Path.Combine(Application.temporaryCachePath, "pottery.zip"));
			Assert.Equal(new[] { "design.obj", "design.mtl", "design.jpg", "design_logo.jpg" }, zip.Entries.Select(e => e.FullName));
			// Parses the x of every "v " line with the invariant culture, matching the dot
			// separator in the file.
			float[] x = new StreamReader(zip.GetEntry("design.obj").Open()).ReadToEnd().Split('\n').Where(l => l.StartsWith("v ")).Select(l => float.Parse(l.Split(' ')[1], CultureInfo.InvariantCulture)).ToArray();
			Assert.Equal(x0 * 1.83f * scale, x[0], 4);
			Assert.Equal(1.3f * 1.83f * scale, x.Max(), 4); // ornament 1001 bulges to 1.3
			Assert.StartsWith("newmtl design", new StreamReader(zip.GetEntry("design.mtl").Open()).ReadToEnd());
			MemoryStream jpg = new MemoryStream();
			zip.GetEntry("design_logo.jpg").Open().CopyTo(jpg);
			Texture2D decoded = new Texture2D(1, 1);
			// LoadImage must succeed, which proves the logo entry decodes as an image, and its
			// width has to match the size.
			Assert.True(decoded.LoadImage(jpg.ToArray()));
			Assert.Equal(logo, decoded.width);
		}
	}

	[Fact]
	public void ARefusedUploadAlertsAndReturnsToTheGameAndAnUnknownDesignGetsNoPrice()
	{
		using (Play p = AtThePrintShop())
		{
			// After a good upload a price is shown. Once the server's designs are cleared, asking
			// for a price keeps the old text and leaves price_loader false.
			p.Do("press PrintUploadModel; wait 2");
			string price = PrintShopMenu.instance.CenaText.text;
			Runner.Server.designs.Clear();
			Shop().GetPrice(1.0f);
			p.Do("wait 0.5");
			Assert.Equal(price, PrintShopMenu.instance.CenaText.text);
			Assert.False(Shop().price_loader);

			// each upload fails offline right after a good one
			p.Do("offline on; press PrintUploadWeb; wait 2; offline off; press PrintUploadModel; wait 2; offline on; press PrintUploadTexture; wait 2");
			p.Do("offline off; press PrintUploadModel; wait 2; offline on; press PrintUploadModel; wait 2");
			// Splitting on the alert text and subtracting one counts its occurrences, which must
			// come to exactly 2 across these presses.
			Assert.Equal(2, p.Log.ToString().Split("alert: Uploading: The upload failed.").Length - 1);
			Assert.Empty(Application.OpenedURLs); // not the design uploaded before
		}
		// refuseUploads is static, so the finally resets it even when an assertion fails. A
		// refused upload alerts and brings the game back to Collection without opening a URL.
		Runner.Server.refuseUploads = true;
		try
		{
			using Play p = AtThePrintShop();
			p.Do("press PrintUploadTexture; wait 2.5");
			Assert.Contains("alert: Uploading: Something went wrong!", p.Log.ToString());
			Assert.Empty(Application.OpenedURLs);
			Assert.Equal("Collection", p.Menu());
		}
		finally { Runner.Server.refuseUploads = false; }
	}
}
