/*
 * Builds the gallery and print-shop scenes in code, filling public fields the way an inspector
 * would. Each creates the GUI camera first, because Menu and the page quads hang under it, then a
 * camera pivot with the main camera and the scene's components. Gallery wires its menu to two
 * pages, a disabled photo camera and a flash fader. PrintShop builds a pot whose frozen filter is
 * shared by SkinnedMesh and PrintShop, plus a ruler, upload popup, menu and print buttons.
 */
using UnityEngine;
using static Example.Kit;

namespace Example
{
	/// <summary>The "Gallery" and "PrintShop" scenes, built in code with their inspector values.</summary>
	public static class OtherScenes
	{
		public static void Gallery()
		{
			Camera gui = GuiCamera(0);

			// The main camera is a child 15 units behind this pivot at height 2, so rotating the
			// pivot swings the camera around that point.
			GameObject pivot = Obj("CameraPivot", null, 0, 2, 0);
			GalleryCameraControl orbit = pivot.Add<GalleryCameraControl>();
			Camera main = MainCamera(pivot.transform, 0, 0, -15);
			orbit.TheCamera = main.gameObject;
			Obj("Hand").Add<Hand>();
			GameObject backgrounds = Obj("Backgrounds", null, 0, 0, 20);
			// Three backdrop quads with colliders off. Theme2, added after them, shows one child
			// at a time, starting with the first.
			for (int i = 0; i != 3; i++) Quad("Background " + i, backgrounds.transform, 0, 0, 40, 30).GetComponent<Collider>().enabled = false;
			backgrounds.Add<Theme2>();

			GameObject managers = Obj("Managers");
			managers.Add<SaveGame>();
			managers.Add<GameCenterObject>();
			Sounds sounds = Obj("Sounds").Add<Sounds>();
			sounds.PhotoShot = Obj("PhotoShot", sounds.transform).Add<AudioSource>();

			GalleryMenu menu = Menu<GalleryMenu>("Gallery ", gui, out Material[] fades);
			menu.FadeMaterials = fades;
			menu.GUICameraHandler = gui.transform.parent.gameObject;
			menu.GUICamera = gui;
			menu.MainCamera = main;

			// The control page is also the menu's starting active page; it sits at x 0 and the
			// photo frame page at x 100.
			MenuPage control = menu.ControlPage = menu.AktywneMenu = Page("ControlPage", MenuState.GalleryControl, 0);
			Button takePhoto = Btn(control.transform, Buttons.TakePhoto, 0, -4);
			// The take-photo button carries the texture component that the menu keeps as its
			// tutorial target.
			menu.SuperTutorialTarget = takePhoto.gameObject.Add<FastGUITextureC>();
			Btn(control.transform, Buttons.ChangeBackground, 5, 4);
			menu.ExitButton = Btn(control.transform, Buttons.ExitGallery, -5, 4).gameObject;
			menu.PhotoAlbumButton = Btn(control.transform, Buttons.TakePhoto2, 5, -4).gameObject;
			menu.PhotoShareButton = Btn(control.transform, Buttons.SharePhoto, -5, -4).gameObject;

			MenuPage frame = menu.PhotoFramePage = Page("PhotoFramePage", MenuState.GalleryPhotoFrame, 1);
			frame.gameObject.Add<PhotoShootFrame>();
			menu.ThePhoto = Quad("ThePhoto", frame.transform, 0, 1, 6, 6);
			Btn(frame.transform, Buttons.AcceptPhoto, 3, -4);
			Btn(frame.transform, Buttons.DiscardPhoto, -3, -4);

			// The photo camera is placed like the main camera, 15 back at height 2. It is untagged
			// and disabled so that Camera.main still returns the orbiting camera.
			menu.PhotoShootCamera = MainCamera(null, 0, 2, -15);
			menu.PhotoShootCamera.gameObject.tag = "Untagged";
			menu.PhotoShootCamera.enabled = false;
			menu.PhotoShootCamera.backgroundColor = new Color(0.85f, 0.8f, 0.7f, 1);

			// The flash quad sits at z 0.9, 0.1 nearer the GUI camera than the fade quad, with its
			// collider off.
			GameObject flash = Quad("FlashFade", gui.transform, 0, 0, 14, 10, 0.9f);
			flash.GetComponent<Collider>().enabled = false;
			menu.FlashFade = flash.Add<GalleryScreenFader>();
		}

		public static void PrintShop()
		{
			Camera gui = GuiCamera(0);
			GameObject pivot = Obj("CameraPivot", null, 0, 2, 0);
			pivot.Add<CameraPivotPrintShop>();
			MainCamera(pivot.transform, 0, 0, -12);

			// the pot: control points, its skin and the frozen mesh that is exported
			GameObject pot = Obj("Dzbanek");
			// With eight points, SkinnedMesh maps vertex heights onto indices 0 to 7.
			Transform[] points = new Transform[8];
			for (int i = 0; i != 8; i++) points[i] = Obj("Punkt " + i, pot.transform).transform;
			SkinnedMeshRenderer skin = Obj("Skora", pot.transform).Add<SkinnedMeshRenderer>();
			// The lathe's top is y 1, so SkinnedMesh.Init gives a vertex at y 0.5 the index 0.5 *
			// 7 = 3.5.
			skin.sharedMesh = Lathe();
			GameObject frozen = Obj("Zamrozony", pot.transform);
			MeshFilter filter = frozen.Add<MeshFilter>();
			frozen.Add<MeshRenderer>().sharedMaterials = new[] { new Material { name = "Dzbanek" }, new Material { name = "Logo" } };
			SkinnedMesh skinned = Obj("SkinnedMesh").Add<SkinnedMesh>();
			skinned.Skora = skin;
			// SkinnedMesh.Freeze writes its mesh into this filter, and PrintShop gets the same
			// filter as mf.
			skinned.Zamrozony = filter;
			skinned.PunktyKontrolne = points;

			PrintShop shop = Obj("PrintShop").Add<PrintShop>();
			shop.mf = filter;
			shop.mtl = (TextAsset)Resources.Load("_print/design");
			shop.PrintLogoSTexture = Blank("PrintLogoS", 4, 4);
			shop.PrintLogoMTexture = Blank("PrintLogoM", 8, 8);
			shop.PrintLogoLTexture = Blank("PrintLogoL", 16, 16);
			shop.PrintLogoJajo = Blank("PrintLogoJajo");
			shop.Dzbanek = frozen;
			// An 8 by 64 render texture without a depth buffer.
			shop.KolorX = new RenderTexture(8, 64, 0) { name = "KolorX" };
			shop.ProgressValue = Text("ProgressValue", null, 0, GuiY - 3, "");

			Linijka ruler = Obj("Linijka", null, 2.5f, 0, 0).Add<Linijka>();
			ruler.Cien = Quad("Cien", ruler.transform, 0, 0, 1, 1);
			ruler.TextPivot = Obj("TextPivot", ruler.transform);
			ruler.Tabliczka = Obj("Tabliczka", ruler.transform);
			ruler.TabliczkaRenderer = ruler.Tabliczka.Add<MeshRenderer>();
			ruler.Text = Text("Text", ruler.Tabliczka.transform, 0, 0, "");
			ruler.LineH = Obj("LineH", ruler.transform).Add<LineRenderer>();
			ruler.LineV = Obj("LineV", ruler.transform).Add<LineRenderer>();

			// The popup sits at z -0.5 at GUI height, in front of the print buttons at z 0.
			PopupElement popup = Quad("Popup", null, 0, GuiY, 6, 3, -0.5f).Add<PopupElement>();
			Quad("flashicon print", popup.transform, -2.5f, 0, 0.5f, 0.5f);

			PrintShopMenu menu = Obj("PrintShopMenu").Add<PrintShopMenu>();
			menu.ButtonEasing = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			menu.UploadingText = Text("UploadingText", popup.transform, 0, 0, "");
			menu.CenaText = Text("Price", null, 4, GuiY + 3, "");
			menu.Sklep = shop;
			menu.Linijka = ruler;
			menu.Popup = popup;
			menu.PunktyKontrolne = points;
			menu.Kolory = Blank("Kolory", 8, 64);
			// The ornament items are built under a new Ornamenty object, just as the pottery
			// inventory builds them.
			menu.Ornamenty = PotteryScene.Ornaments(Obj("Ornamenty"));

			// The print buttons sit on a plain transform at GuiY rather than on a MenuPage.
			Transform page = Obj("PrintShopPage", null, 0, GuiY).transform;
			Btn(page, Buttons.Back, -5, 4);
			Btn(page, Buttons.PrintSizeS, -5, 1);
			Btn(page, Buttons.PrintSizeM, -5, 0);
			Btn(page, Buttons.PrintSizeL, -5, -1);
			Btn(page, Buttons.PrintEmail, 5, 1);
			Btn(page, Buttons.PrintUploadModel, 5, 0);
			Btn(page, Buttons.PrintUploadTexture, 5, -1);
			Btn(page, Buttons.PrintUploadWeb, 5, -2);
		}
	}
}
