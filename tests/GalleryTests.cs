/*
 * Tests photographing a finished pot into the collection and the gallery scene. It checks the
 * thumbnail size, the gallery buttons, changing the background, and shared and album pictures
 * drawing on one number counter. It also checks that a pinch after a drag damps the camera spin.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class GalleryTests
{
	[Fact]
	public void AFinishedPotIsPhotographedAndShowsUpSelectedInTheCollection()
	{
		using Play p = new Play(("FirstEmail", 1), ("ReadedMail", 0));
		p.Do("press Create; wait 1.5; press Burn; wait 3; press BurnDone; wait 2");
		Assert.Equal("GalleryControl", p.Menu());
		// Coming straight from the burn there is no ExitGallery button, and Escape does not leave:
		// the Gallery level stays loaded.
		Assert.DoesNotContain("ExitGallery", p.Buttons());
		p.Do("key Escape; wait 1");
		Assert.Equal("Gallery", Application.loadedLevelName);

		p.Do("press TakePhoto; wait 3");
		Assert.Equal("Collection", p.Menu());
		MenuSelectorItem selected = Inventory.instance.getCollectionItem();
		// The thumbnail is named Dzban plus the selected pot's save id, and it is 256 pixels wide
		// like the texture on its item.
		Texture2D thumbnail = SaveGame.GetExternalPNG("Dzban" + selected.saveID);
		Assert.Equal(256, thumbnail.width);
		Assert.Equal(256, ((Texture)selected.GetComponent<Renderer>().material.GetTexture("_MainTex")).width);
		Assert.Equal(0, SaveGame.getCreateState());

		p.Do("press Gallery; wait 2");
		Assert.Equal(new[] { "ChangeBackground", "ExitGallery", "SharePhoto" }, p.Buttons().Where(b => b != "TakePhoto").OrderBy(b => b));
		p.Do("press ChangeBackground; press SharePhoto; wait 0.5");
		Assert.True(Runner.Find("Backgrounds/Background 1").activeSelf);
		Assert.True(File.Exists(Path.Combine(p.Data, "Pottery 1.png")));
		Assert.Contains("share: Let's Create! Pottery", p.Log.ToString());
		p.Do("press ExitGallery; wait 2");
		Assert.Equal("Collection", p.Menu());
	}

	[Fact]
	public void TheAlbumAndTheShareCountPicturesTogether()
	{
		using Play p = new Play(("DzbanyIDs", "0"), ("Dzban0", Play.Xml(new DzbanekSave())), ("Gallery Mode", 1));
		p.Do("press YourCollection; wait 1.5; press Gallery; wait 2");
		// Gallery Mode seeded as 1 is reset to 0 when entering from the collection, and the pot's
		// id 0 is stored.
		Assert.Equal(0, PlayerPrefs.GetInt("Gallery Mode"));
		Assert.Equal(0, PlayerPrefs.GetInt("Gallery Dzban ID", -1));
		GalleryCameraControl orbit = Object.FindObjectsOfType(typeof(GalleryCameraControl)).Cast<GalleryCameraControl>().Single();
		// Zeroing the spin first means the value sampled at frame 7 comes from this drag alone.
		orbit.CamRotationDelta = Vector3.zero;
		float spin = 0;
		for (int i = 0; i != 30; i++)
		{
			// The pointer moves 20 pixels a frame from x 300 and is pressed only on frame 0; from
			// frame 5, two touches spread apart as a pinch.
			Input.SetPointer(new Vector3(300 + 20 * i, 300, 0), i == 0, true, false);
			if (i >= 5) Input.SetTouches(new Touch { position = new Vector3(200 - i, 300, 0) }, new Touch { position = new Vector3(600 + i, 300, 0) });
			// Frame 7 is two frames into the pinch, and the spin there is the reference the later
			// spin must fall below half of.
			if (i == 7) spin = orbit.CamRotationDelta.y;
			p.Runner.Frame();
		}
		Assert.True(orbit.CamRotationDelta.y < spin / 2); // a pinch after a drag lets the spin die down
		GalleryMenu.instance.HandleButton(Buttons.SharePhoto);
		p.Do("wait 0.5");
		Assert.True(File.Exists(Path.Combine(p.Data, "Pottery 1.png")));
		// SharePhoto wrote Pottery 1 to the data folder, while TakePhoto2 writes Pottery 2 into
		// Gallery only; both took numbers from PictureName, which is now 3.
		GalleryMenu.instance.HandleButton(Buttons.TakePhoto2);
		p.Do("wait 0.1");
		Assert.True(File.Exists(Path.Combine(p.Data, "Gallery", "Pottery 2.png")));
		Assert.False(File.Exists(Path.Combine(p.Data, "Pottery 2.png")));
		Assert.Contains("toast: Added to gallery.", p.Log.ToString());
		Assert.Equal(3, PlayerPrefs.GetInt("PictureName"));
		p.Do("wait 3");
		Assert.Equal("Collection", p.Menu());
	}
}
