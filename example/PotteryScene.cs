/*
 * Builds the pottery scene in code: the GUI camera, a main camera with its near and far positions,
 * the inventory with items and mail, the pot with its wheel and bake camera, the managers, store
 * banners and sounds. It then builds the game menu and nineteen pages, each placed by index along
 * x at GuiY and stored in a menu field. Tutorial hints are collected during the build and assigned
 * last, once the buttons they sit beside exist. Hint i flashes while tutorial step i is current,
 * so the hints and Kroki must keep the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using static Example.Kit;

namespace Example
{
	/// <summary>
	/// The "Pottery" scene, built in code as Unity would load it: the real components with their
	/// inspector values. Missing art is blank: a lathe cylinder for the pot, blank textures.
	/// </summary>
	public static class PotteryScene
	{
		/// <summary>
		/// The pot object goes on PotLayer, and each selector item prefab goes on SelectorLayer.
		/// </summary>
		public const int PotLayer = 8, SelectorLayer = 11;

		public static void Build()
		{
			Camera gui = GuiCamera(0);
			Transform handler = gui.transform.parent;

			// The camera starts at z -14, its PozycjaWylot; PozycjaWlot is 5 units closer at z -9.
			Camera main = MainCamera(null, 0, 2.5f, -14);
			CameraMoveControl cameraControl = main.gameObject.Add<CameraMoveControl>();
			cameraControl.PozycjaWlot = new Vector3(0, 2.5f, -9);
			cameraControl.PozycjaWylot = new Vector3(0, 2.5f, -14);

			// BuildPot also creates the wheel, the SkinnedMesh object and the bake camera.
			Inventory inventory = BuildInventory();
			Picker picker = BuildPot(inventory);
			// The globe carries the empty WheelControl and is handed to the menu as Globus.
			WheelControl globus = Obj("Globus", null, 0, -1, 4).Add<WheelControl>();

			GameObject managers = Obj("Managers");
			managers.Add<SaveGame>();
			managers.Add<ThemeControl>();
			managers.Add<GameCenterObject>();
			// The quests client only gets its server base address here.
			managers.Add<QuestsClient>().Adres = "http://quests.example/";
			// There are four store entries, each naming a banner prefab that the loop below
			// registers. Only the last is marked Special, and the first takes its product ID from
			// IAPStore.FacebookID.
			managers.Add<IAPStore>().IAPItems = new[]
			{
				new IAPItem { ProductID = IAPStore.FacebookID, ButtonPrefabName = "banner_facebook", Cena = "FREE" },
				new IAPItem { ProductID = "pl.lorlarix.pottery.polish", ButtonPrefabName = "banner_quests", Cena = "$0.99" },
				new IAPItem { ProductID = "pl.lorlarix.pottery.brushes", ButtonPrefabName = "banner_brushes", Cena = "$1.99" },
				new IAPItem { ProductID = "pl.lorlarix.pottery.special", Special = true, ButtonPrefabName = "banner_special", Cena = "$4.99" },
			};
			// Each banner is a 5 by 2 quad labelled with its own name. It becomes a prefab
			// registered under "_banners/" plus that name, for example "_banners/banner_quests",
			// so a resource load by that path finds it.
			foreach (string banner in new[] { "banner_facebook", "banner_quests", "banner_brushes", "banner_special" })
			{
				GameObject b = Quad(banner, null, 0, 0, 5, 2);
				Text("Label", b.transform, 0, 0, banner);
				Resources.registered["_banners/" + banner] = Engine.MakePrefab(b);
			}
			// All four sources that Sounds mutes are filled here. The gallery fills only
			// PhotoShot, which is harmless because Sounds skips null sources.
			Sounds sounds = Obj("Sounds").Add<Sounds>();
			sounds.PhotoShot = Obj("PhotoShot", sounds.transform).Add<AudioSource>();
			sounds.Sell = Obj("Sell", sounds.transform).Add<AudioSource>();
			sounds.Sold = Obj("Sold", sounds.transform).Add<AudioSource>();
			sounds.FireingStart = Obj("FireingStart", sounds.transform).Add<AudioSource>();

			// With an empty prefix, the fade clips are named just "Fade In" and "Fade Out".
			GameMenu menu = Menu<GameMenu>("", gui, out Material[] fades);
			menu.FadeMaterials = fades;
			menu.GUICameraHandler = handler.gameObject;
			menu.GUICamera = gui;
			menu.MainCamera = main;
			menu.CameraControl = cameraControl;
			menu.Globus = globus;
			// The order preview hangs under the GUI camera handler, 10 units in front of it.
			menu.OrderPrev = BuildOrderPreview(handler);

			SuperTutorial tutorial = Obj("SuperTutorial").Add<SuperTutorial>();
			// Each step advances only when its own button is reported while that step is current.
			// EmailBox must be pressed before MainMenu, and so on up to BurnDone.
			tutorial.Kroki = new[] { Buttons.EmailBox, Buttons.MainMenu, Buttons.Create, Buttons.Burn, Buttons.BurnDone };
			List<FastGUITextureC> hints = new List<FastGUITextureC>();

			// ---- pages ----
			MenuPage mainPage = menu.MainMenuPage = menu.AktywneMenu = Page("MainMenuPage", MenuState.MainMenu, 0);
			// The main menu page is also the menu's starting active page, at x 0.
			MainmenuPage mainScript = mainPage.gameObject.Add<MainmenuPage>();
			Transform mp = mainPage.transform;
			mainScript.CreateButton = Btn(mp, Buttons.Create, 0, 2).gameObject;
			mainScript.CollectionButton = Btn(mp, Buttons.YourCollection, 0, 1).gameObject;
			mainScript.CollectionButton.Add<FastGUITextureC>();
			// The mail button isn't stored on the page script; it is kept only to place the first
			// tutorial hint.
			GameObject mailButton = Btn(mp, Buttons.EmailBox, 0, 0).gameObject;
			mainScript.ShopButton = Btn(mp, Buttons.Shop, 0, -1).gameObject;
			mainScript.AboutButton = Btn(mp, Buttons.About, 0, -2).gameObject;
			mainScript.PageButton = Btn(mp, Buttons.PottryPage, -4.5f, -3.5f).gameObject;
			// The News button is a child of the page button, 9 to its right, so it lands at (4.5,
			// -3.5) on the page.
			mainScript.NewsButton = Btn(mainScript.PageButton.transform, Buttons.News, 9, 0).gameObject;
			mainScript.PremiumContentButton = Btn(mp, Buttons.PremiumContent, -4.5f, 3.5f).gameObject;
			mainScript.GameCenterButton = Btn(mp, Buttons.GameCenter, 4.5f, 3.5f).gameObject;
			mainScript.GameCenterAchievementsButton = Btn(mp, Buttons.GameCenter_Achievements, 4.5f, 2.5f).gameObject;
			Btn(mp, Buttons.BuyFull, -4.5f, -4.5f);
			// The mail badge sits 1.6 right of the mail button, with its collider off so it takes
			// no raycast hits.
			mainScript.NewMail = Quad("NewMail", mp, 1.6f, 0, 0.5f, 0.5f);
			mainScript.NewMail.GetComponent<Collider>().enabled = false;
			mainScript.NewMail.Add<FastGUITextureC>();
			mainScript.CreateFlashIcon = Quad("CreateFlashIcon", mp, -1.6f, 2, 0.5f, 0.5f);
			mainScript.CreateFlashIcon.Add<FastGUITextureC>();
			mainScript.CreateFlashIconColorRed = new Color(1, 0, 0, 1);
			mainScript._ExtraIapIcon = Quad("ExtraIapIcon", mp, -2.9f, 3.5f, 0.5f, 0.5f);
			mainScript.CollectionFullAlert = Quad("CollectionFullAlert", mp, 1.6f, 1, 0.5f, 0.5f);
			mainScript.UnlockingPremiumContentQuest = 2;
			// Hint 0 belongs to the EmailBox step and sits beside the mail button.
			hints.Add(Hint(mailButton.transform));

			// Pages built with true set DzbanekCentrum. Here that is modeling, burn, painting, the
			// selector, collection, sell and photo.
			MenuPage modeling = menu.ModelingPage = Page("ModelingPage", MenuState.Modeling, 1, true);
			Btn(modeling.transform, Buttons.MainMenu, -5, 4);
			Btn(modeling.transform, Buttons.Reset, -5, -4);
			Btn(modeling.transform, Buttons.GlinkaSelector, -5, 0);

			// The burn page has index 7, so it sits at x 700. It is built right after modeling
			// because the Burn fly-out below needs its Burn component.
			MenuPage burnPage = menu.BurnPage = Page("BurnPage", MenuState.Burn, 7, true);
			Burn burn = menu.burnController = burnPage.gameObject.Add<Burn>();
			burn.NormalFX = Obj("NormalFX", burnPage.transform, 0, -3);
			burn.NormalFX.SetActive(false);
			burn.Ogien = Obj("Ogien", burnPage.transform);
			burn.Ogien.SetActive(false);
			Btn(burnPage.transform, Buttons.BurnDone, 5, -4);

			// The Burn fly-out sits on the modeling page but is wired to the burn page's
			// component.
			WlatujacyButton burnButton = FlyOut(modeling.transform, Buttons.Burn, 5.2f, -4);
			burnButton.burnControll = burn;

			MenuPage painting = menu.PaintingPage = Page("PaintingPage", MenuState.Painting, 2, true);
			Btn(painting.transform, Buttons.MainMenu, -5, 4);
			Btn(painting.transform, Buttons.Reset, -5, -4);
			Btn(painting.transform, Buttons.ColorsSelector, -5, 1);
			Btn(painting.transform, Buttons.BrushesSelector, -5, 0);
			Btn(painting.transform, Buttons.OrnametSelector, -5, -1);
			// Ready takes the same place on the painting page that Burn takes on modeling.
			FlyOut(painting.transform, Buttons.Ready, 5.2f, -4);

			MenuPage selectorPage = menu.ItemsSelector = Page("ItemsSelector", MenuState.ItemsSelector, 3, true);
			BrushSelectorPage brushes = selectorPage.gameObject.Add<BrushSelectorPage>();
			// The category strip at y -2.6 lies above the brush strip at y -4.2. Category items
			// start with the caption "{0}", brush items with none.
			brushes.CategorySelector = Selector(selectorPage.transform, "CategorySelector", -2.6f, SelectorButtonMode.SelectMaterialCategory, "{0}");
			brushes.BrushSelector = Selector(selectorPage.transform, "BrushSelector", -4.2f, SelectorButtonMode.SelectPen, "");
			Btn(selectorPage.transform, Buttons.Create, -5, 4);
			Btn(selectorPage.transform, Buttons.Undo, 5, 4);

			MenuPage collection = menu.CollectionPage = Page("CollectionPage", MenuState.Collection, 4, true);
			menu.collection_page = collection.gameObject.Add<CollectionPage>();
			Selector(collection.transform, "CollectionSelector", -4.2f, SelectorButtonMode.CollectionItem, "");
			Btn(collection.transform, Buttons.MainMenu, -5, 4);
			Btn(collection.transform, Buttons.Gallery, -5, 2);
			Btn(collection.transform, Buttons.PrintShop, -5, 1);
			Btn(collection.transform, Buttons.Comunity, -5, 0);
			// Three fly-outs are stacked at y 2, 0 and -2, and only the third is marked OrderSend.
			FlyOut(collection.transform, Buttons.Auction, 5.2f, 2);
			FlyOut(collection.transform, Buttons.DestroyPot, 5.2f, 0);
			WlatujacyButton sendOrdered = FlyOut(collection.transform, Buttons.SellOrdered, 5.2f, -2);
			sendOrdered.OrderSend = true;
			// The collection page keeps the fly-out's anchor, its parent, rather than the button
			// itself.
			menu.collection_page.SellOrderedButton = sendOrdered.transform.parent.gameObject;

			MenuPage shop = menu.ShopPage = Page("ShopPage", MenuState.Shop, 5);
			ShopPage shopScript = shop.gameObject.Add<ShopPage>();
			// The money text starts as the format pattern "{0}".
			shopScript.Money = Text("Money", shop.transform, 4, 4, "{0}");
			shopScript.SelektorKategori = Selector(shop.transform, "ShopCategories", -2.6f, SelectorButtonMode.SelectShopCategory, "{0}");
			shopScript.SelektorItemsow = Selector(shop.transform, "ShopItems", -4.2f, SelectorButtonMode.SelectShopItem, "{0}");
			shopScript.BuyButton = Btn(shop.transform, Buttons.Buy, 5, 2).gameObject;
			Btn(shop.transform, Buttons.MainMenu, -5, 4);

			MenuPage about = menu.AboutPage = Page("AboutPage", MenuState.About, 6);
			Btn(about.transform, Buttons.MainMenu, -5, 4);
			Btn(about.transform, Buttons.OnlineHelp, 0, 2);
			Btn(about.transform, Buttons.MoreGames, 0, 1);
			Btn(about.transform, Buttons.AdresWWW, 0, 0);
			Btn(about.transform, Buttons.MuteSound, 0, -1);
			menu._RestoreButton = Btn(about.transform, Buttons.RestoreTransactions, 0, -2).gameObject;
			Btn(about.transform, Buttons.LanguageMenuButton, 0, -3);
			menu._RefundID = Text("RefundID", about.transform, 4, -4.5f, "UID:");
			// The flag indicator is kept for TextManager.SelectLanguage, which calls ChangeFlag
			// with the stored language index.
			menu.SelectedLanguageIndicator = Flag(about.transform);

			MenuPage sell = menu.SellPage = Page("SellPage", MenuState.Auction, 8, true);
			Sell sellScript = sell.gameObject.Add<Sell>();
			// Sell writes "+" and the price into this text and plays the AudioSource on the same
			// object, so both components must stay together.
			sellScript.SoldText = Text("SoldText", sell.transform, 0, 3, "").gameObject;
			sellScript.SoldText.Add<AudioSource>();
			Btn(sell.transform, Buttons.SellDone, 5, -4);

			MenuPage email = menu.EmailBox = Page("EmailBox", MenuState.EmailBox, 9);
			EmailBoxPage emailScript = email.gameObject.Add<EmailBoxPage>();
			// The slider quad sits at z 0.5 and moves the Letter object, which holds the From,
			// Topic, Body and Reply texts.
			GameObject sliderObject = Quad("Slider", email.transform, 0, 0, 9, 7, 0.5f);
			UniversalSlider slider = emailScript.Slider = sliderObject.Add<UniversalSlider>();
			// The slider is given the GUI camera.
			slider.camera = gui;
			GameObject letter = Obj("Letter", sliderObject.transform);
			slider.ObjectsToSlide = new[] { letter };
			emailScript.Od = Text("From", letter.transform, -3, 3, "");
			emailScript.Temat = Text("Topic", letter.transform, -3, 2.5f, "");
			emailScript.Tresc = Text("Body", letter.transform, -3, 2, "");
			emailScript.Odpowiedz = Text("Reply", letter.transform, -3, -2, "");
			Btn(email.transform, Buttons.MainMenu, -5, 4);
			Btn(email.transform, Buttons.PrevMail, -5, -4);
			Btn(email.transform, Buttons.NextMail, 5, -4);

			MenuPage photo = menu.PhotoPage = Page("PhotoPage", MenuState.PhotoPage, 10, true);
			photo.gameObject.Add<PhotoPage>();

			MenuPage send = menu.ComunitySendPage = Page("ComunitySendPage", MenuState.PotteryPageSend, 11);
			ComunityPage community = menu.community_page = send.gameObject.Add<ComunityPage>();
			community.Miniatura = Quad("Thumbnail", send.transform, 0, 1, 3, 3).GetComponent<Renderer>();
			Btn(send.transform, Buttons.Yes, -2, -3);
			Btn(send.transform, Buttons.No, 2, -3);
			Btn(send.transform, Buttons.Logout, 5, 4);

			MenuPage premium = menu.PremiumContentPage = Page("PremiumContentPage", MenuState.PremiumContent, 12);
			PremiumContentPage premiumScript = premium.gameObject.Add<PremiumContentPage>();
			premiumScript.BuyButton = Btn(premium.transform, Buttons.Buy, 5, -2).gameObject;
			// OKButton is a second Buy button one unit lower, renamed "OK" so it can be told apart
			// by name; both carry Buttons.Buy.
			premiumScript.OKButton = Btn(premium.transform, Buttons.Buy, 5, -3).gameObject;
			premiumScript.OKButton.name = "OK";
			premiumScript.SelectionArrow = Quad("SelectionArrow", premium.transform, -3.5f, 0, 0.6f, 0.6f);
			premiumScript._PriceText = Text("Price", premium.transform, 5, -1, "");
			GameObject newSlider = Quad("NewSlider", premium.transform, 0, 0, 6, 8, 0.5f);
			premiumScript.Slider = newSlider.Add<NewSlider>();
			premiumScript.Slider.Delta = 2.5f;
			// The slider's items go under a child named Items.
			premiumScript.Slider.SliderParent = Obj("Items", newSlider.transform).transform;
			Btn(premium.transform, Buttons.MainMenu, -5, 4);

			MenuPage news = menu.NewsPage = Page("NewsPage", MenuState.News, 13);
			News newsScript = Quad("Banner", news.transform, 0, 0, 10, 5).Add<News>();
			newsScript.camera = gui;
			newsScript.defaultTextureFull = Blank("news_default");
			newsScript.PicAdress_Android = "http://news.example/banner.png";
			newsScript.VerAdress_Android = "http://news.example/version.txt";
			newsScript.LnkAdress_Android = "http://news.example/link.txt";
			// The exclamation mark hangs on the News button at (1.4, 0.3). Both its collider and
			// renderer are off, so it starts hidden.
			newsScript.ExclamationSign = Quad("ExclamationSign", mainScript.NewsButton.transform, 1.4f, 0.3f, 0.4f, 0.4f);
			newsScript.ExclamationSign.GetComponent<Collider>().enabled = false;
			newsScript.ExclamationSign.GetComponent<Renderer>().enabled = false;
			Btn(news.transform, Buttons.MainMenu, -5, 4);

			MenuPage portal = menu.PortalWelcomePage = Page("PortalWelcomePage", MenuState.PortalWelcome, 14);
			Btn(portal.transform, Buttons.PottryPage, 0, -2);
			Btn(portal.transform, Buttons.MainMenu, -5, 4);

			MenuPage share = menu.ShareWelcomePage = Page("ShareWelcomePage", MenuState.ShareWelcome, 15);
			Btn(share.transform, Buttons.Facebook, 0, -2);
			Btn(share.transform, Buttons.MainMenu, -5, 4);

			// The quests page has index 16, so it sits at x 1600.
			menu.QuestsPage = BuildQuestsPage(16);

			MenuPage success = menu.ComunitySendSuccessPage = Page("ComunitySendSuccessPage", MenuState.PotteryPageSendSuccess, 17);
			Btn(success.transform, Buttons.PotteryPageHotPot, 0, -2);
			Btn(success.transform, Buttons.MainMenu, -5, 4);

			MenuPage languages = menu.SelectLanguagePage = Page("SelectLanguagePage", MenuState.SelectLanguage, 18);
			SelectLanguagePage languageScript = languages.gameObject.Add<SelectLanguagePage>();
			// These twelve buttons follow TextManager's language order, so button i selects
			// language index i.
			Buttons[] languageButtons = {
				Buttons.LanguageButtonEN, Buttons.LanguageButtonFR, Buttons.LanguageButtonIT, Buttons.LanguageButtonPL,
				Buttons.LanguageButtonDE, Buttons.LanguageButtonCN, Buttons.LanguageButtonJP, Buttons.LanguageButtonES,
				Buttons.LanguageButtonRU, Buttons.LanguageButtonKR, Buttons.LanguageButtonPT, Buttons.LanguageButtonAR };
			for (int i = 0; i != languageButtons.Length; i++)
			{
				// They form a 3-wide grid: column i % 3 gives x -3, 0 or 3, and row i / 3 steps
				// down 1.2 from y 3. For example, button 10 (PT) lands at (0, -0.6).
				Button b = Btn(languages.transform, languageButtons[i], -3 + 3 * (i % 3), 3 - 1.2f * (i / 3));
				// Only the Korean button is also handed to the page script.
				if (languageButtons[i] == Buttons.LanguageButtonKR) languageScript.KoreanButton = b.gameObject;
			}
			// An empty object is turned into a prefab for the page's KoreanFontFixPrefab field.
			languageScript.KoreanFontFixPrefab = Engine.MakePrefab(Obj("KoreanFontFix"));
			Btn(languages.transform, Buttons.MainMenu, -5, 4);

			// Find("MainMenu") works because Btn names each button after its ID. Hint 1 thus sits
			// beside the mail page's main-menu button, for the MainMenu step.
			hints.Add(Hint(email.transform.Find("MainMenu")));
			hints.Add(Hint(mainScript.CreateButton.transform));
			// The Burn step's hint sits by collider 2, the part of the fly-out that acts, rather
			// than by its icon.
			hints.Add(Hint(burnButton.colliders[2].transform));
			hints.Add(Hint(burnPage.transform.Find("BurnDone")));
			// Five hints for five steps, in step order: EmailBox, MainMenu, Create, Burn,
			// BurnDone.
			tutorial.Podpowiedzi = hints.ToArray();
		}

		static FastGUITextureC Hint(Transform near)
		{
			// Each hint is a child of its target, 1.5 to its left, so it moves with that target;
			// its collider is off.
			GameObject g = Quad("Hint", near, -1.5f, 0, 0.4f, 0.4f);
			g.GetComponent<Collider>().enabled = false;
			return g.Add<FastGUITextureC>();
		}

		/// <summary>A fly-out button: the icon (collider 0), its tab (1) and the part that acts (2), out of sight until it flies out.</summary>
		static WlatujacyButton FlyOut(Transform page, Buttons id, float x, float y)
		{
			// The button lives under an anchor at (x, y). Collection keeps that anchor for the
			// order-send button.
			GameObject anchor = Obj(id + " anchor", page, x, y);
			GameObject g = Obj(id.ToString(), anchor.transform);
			g.Add<MeshRenderer>();
			g.Add<FastGUITextureC>();
			WlatujacyButton b = g.Add<WlatujacyButton>();
			b.ButtonId = id;
			b.DlugoscWylotu = 3.2f;
			// Collider 0 is the icon at the button's origin, 1 is the tab at 0.8, and 2 is the Go
			// part at 3.2, the same distance as DlugoscWylotu.
			b.colliders = new[] { Quad("Icon", g.transform, 0, 0, 1, 1), Quad("Tab", g.transform, 0.8f, 0, 0.6f, 1), Quad("Go", g.transform, 3.2f, 0, 2.4f, 1) };
			return b;
		}

		static MenuSelector Selector(Transform page, string name, float y, SelectorButtonMode mode, string caption)
		{
			// The strip is 13 wide at z 0.5, with borders at x -6 and 6 and items spaced 1.5
			// apart.
			GameObject g = Quad(name, page, 0, y, 13, 1.4f, 0.5f);
			MenuSelector s = g.Add<MenuSelector>();
			s.itemWidth = 1.5f;
			s.ItemsFolder = Obj("Items", g.transform, 0, 0, -0.6f);
			s.LeftBorder = Obj("LeftBorder", g.transform, -6).transform;
			s.RightBorder = Obj("RightBorder", g.transform, 6).transform;

			// The item template is a free-standing quad on the selector layer and becomes the
			// selector's prefab.
			GameObject item = Quad("Item", null, 0, 0, 1.2f, 1.2f);
			item.layer = SelectorLayer;
			MenuSelectorItem menuItem = item.Add<MenuSelectorItem>();
			menuItem.ButtonMode = mode;
			menuItem.Podpis = Text("Podpis", item.transform, 0, -0.8f, caption);
			// This TextSettings has no text ID, so language updates leave the caption alone, but
			// its Update keeps setting the colour to white every frame.
			menuItem.Podpis.gameObject.Add<TextSettings>();
			menuItem.SelectColor = new Color(1, 0.8f, 0.2f, 1);
			menuItem.FocusColor = Color.white;
			menuItem.DeselectColor = new Color(0.7f, 0.7f, 0.7f, 1);
			s.ItemPrefab = Engine.MakePrefab(item);
			return s;
		}

		static LanguageFlag Flag(Transform about)
		{
			GameObject g = Quad("LanguageFlag", about, 4, 4, 1.2f, 0.8f);
			g.GetComponent<Collider>().enabled = false;
			g.Add<FastGUITextureC>();
			LanguageFlag flag = g.Add<LanguageFlag>();
			// The codes follow TextManager's language order, so flag i matches stored language
			// index i.
			string[] codes = { "EN", "FR", "IT", "PL", "DE", "CN", "JP", "ES", "RU", "KR", "PT", "AR" };
			flag.Flags = new FastGUITextureC[codes.Length];
			for (int i = 0; i != codes.Length; i++)
			{
				GameObject f = Obj("Flag " + codes[i], g.transform);
				// Each flag gets its own white texture and starts inactive.
				f.Add<MeshRenderer>().sharedMaterial.mainTexture = Blank("flag_" + codes[i]);
				flag.Flags[i] = f.Add<FastGUITextureC>();
				f.SetActive(false);
			}
			// The indicator starts with flag 0's texture, the EN one.
			g.GetComponent<Renderer>().sharedMaterial.mainTexture = flag.Flags[0].GetComponent<Renderer>().sharedMaterial.mainTexture;
			return flag;
		}

		static MenuPage BuildQuestsPage(int index)
		{
			MenuPage page = Page("QuestsPage", MenuState.Quests, index);
			Transform p = page.transform;
			QuestsPage q = page.gameObject.Add<QuestsPage>();
			// The picture is at z 0, its frame 0.1 behind it, and the newspaper 0.2 behind, all on
			// the same page.
			q.QuestPicture = Quad("QuestPicture", p, -2, 1, 4, 4);
			q.QuestPictureRamka = Quad("QuestPictureRamka", p, -2, 1, 4.4f, 4.4f, 0.1f);
			q.Gazeta = Quad("Gazeta", p, 0, 0, 13, 10, 0.2f);
			q.ReplyRamka = Obj("ReplyRamka", p, 3, 2);
			// q.Reply holds the TextSettings rather than the TextMesh.
			q.Reply = Text("Reply", q.ReplyRamka.transform, 0, 0, "").gameObject.Add<TextSettings>();
			q.RewardRoot = Obj("RewardRoot", p, 3, 0);
			q.RewardValue = Text("RewardValue", q.RewardRoot.transform, 0, 0, "");
			q.TimerText = Text("Timer", p, 3, -1, "");
			q.AcceptedText = Text("Accepted", p, 3, -2, "");
			q.SuccessfulText = Text("Successful", p, 3, -2.6f, "");
			q.ReplyPositive = new[] { "QUEST_POS_0", "QUEST_POS_1", "QUEST_POS_2" };
			q.ReplyNegative = new[] { "QUEST_NEG_0", "QUEST_NEG_1", "QUEST_NEG_2" };
			q.AcceptButton = Btn(p, Buttons.AcceptQuest, 3, -4).gameObject;
			Btn(p, Buttons.MainMenu, -5, 4);
			Btn(p, Buttons.YourCollection, -5, -4);
			return page;
		}

		static OrderPreview BuildOrderPreview(Transform handler)
		{
			GameObject g = Obj("OrderPreview", handler, 0, 0, 10);
			OrderPreview order = g.Add<OrderPreview>();
			// The ProgressbarMail clip runs Progress from 0 to 1 over one second and fires
			// OrderSent at its end.
			g.Add<Animation>().clips["ProgressbarMail"] = Clip("Progress", 0, 1, "OrderSent", 1.0f);
			order.PhotoFrame = Obj("PhotoFrame", g.transform, -8, 0);
			Transform frame = order.PhotoFrame.transform;
			order.Photo = Quad("Photo", frame, 0, 0, 2.4f, 2.4f);
			order.Photo.GetComponent<Renderer>().sharedMaterial.mainTexture = Blank("order_frame");
			order.Slider = Quad("Slider", frame, 0, 0, 3, 3.4f, 0.2f);
			order.QuestPicture = Quad("QuestPicture", frame, 0, 0, 2.4f, 2.4f, -0.1f);
			order.GwiazdkiKsztaltu = new GameObject[5];
			order.GwiazdkiZnaczkow = new GameObject[5];
			// This builds two rows of five stars 0.6 apart, from x -1.2 to 1.2: shape stars at y
			// -1.5 and paint stars at y -2.1.
			for (int i = 0; i != 5; i++)
			{
				order.GwiazdkiKsztaltu[i] = Quad("ShapeStar" + i, frame, -1.2f + 0.6f * i, -1.5f, 0.5f, 0.5f, -0.1f);
				order.GwiazdkiZnaczkow[i] = Quad("PaintStar" + i, frame, -1.2f + 0.6f * i, -2.1f, 0.5f, 0.5f, -0.1f);
			}
			order.ProgressBarBox = Obj("ProgressBarBox", g.transform, 0, -3);
			order.ProgressBar = Quad("ProgressBar", order.ProgressBarBox.transform, 0, 0, 6, 0.4f);
			return order;
		}

		static Picker BuildPot(Inventory inventory)
		{
			// The wheel sits 0.2 below the pot's origin.
			Obj("Kolo", null, 0, -0.2f, 0).Add<PotterWheel>();

			GameObject pot = Obj("Dzbanek");
			pot.layer = PotLayer;
			// The box spans y -0.5 to 7.0 (centre 3.25, height 7.5) and is 6 wide by 3 deep.
			BoxCollider box = pot.Add<BoxCollider>();
			box.center = new Vector3(0, 3.25f, 0);
			box.size = new Vector3(6, 7.5f, 3);
			Picker picker = pot.Add<Picker>();

			// The same eight points are shared with SkinnedMesh below.
			picker.PunktyKontrolne = new Transform[8];
			for (int i = 0; i != 8; i++) picker.PunktyKontrolne[i] = Obj("Punkt " + i, pot.transform).transform;
			picker.MeshFilterDzbanka = Obj("Skora", pot.transform).Add<SkinnedMeshRenderer>();
			GameObject frozen = Obj("Zamrozony", pot.transform);
			MeshFilter frozenFilter = frozen.Add<MeshFilter>();
			// The frozen object has both the filter that SkinnedMesh.Freeze writes into and the
			// renderer that the picker holds.
			picker.MeshZFreezowany = frozen.Add<MeshRenderer>();
			picker.MeshZFreezowany.sharedMaterials = new[] { new Material { name = "Dzbanek" }, new Material { name = "Dno" } };
			picker.MeshDefaultowy = Obj("MeshDefaultowy", pot.transform).Add<Materialy_Ornament>();
			// The default mesh is a plain lathe with no bulge.
			picker.MeshDefaultowy.Mesh = Lathe();
			picker.Shadow = Quad("Shadow", pot.transform, 0, 0, 3, 3).transform;
			picker.Shadow.GetComponent<Collider>().enabled = false;
			// There are 32 stripe renderers, each on its own child of the pot.
			picker.Stripes = new Renderer[32];
			for (int i = 0; i != 32; i++) picker.Stripes[i] = Obj("Pasek " + i, pot.transform).Add<MeshRenderer>();
			// The colour texture is 8 by 64, the same size as the bake target, and the bake camera
			// takes it as its source.
			picker.TeksturaKolorow = Blank("TeksturaKolorow", 8, 64);
			picker.TeksturaMarkera = Blank("TeksturaMarkera", 8, 32);
			picker.ModelowanieBump = Blank("ModelowanieBump");
			picker.ModelowanieHmap = Blank("ModelowanieHmap");
			picker.GlinaMaterial = Obj("GlinaMaterial", pot.transform);
			picker.GlinaMaterial.Add<MeshRenderer>();
			picker.ClearColor = Color.white;

			// SkinnedMesh shares the picker's skin and control points and writes its frozen mesh
			// into frozenFilter.
			SkinnedMesh skin = Obj("SkinnedMesh").Add<SkinnedMesh>();
			skin.Skora = picker.MeshFilterDzbanka;
			skin.Zamrozony = frozenFilter;
			skin.PunktyKontrolne = picker.PunktyKontrolne;

			BakeCamera bake = Obj("BakeCamera").Add<BakeCamera>();
			bake.Zrodlo = picker.TeksturaKolorow;
			bake.Cel = new RenderTexture(8, 64, 0) { name = "Baked" };
			return picker;
		}

		static Inventory BuildInventory()
		{
			GameObject g = Obj("Inventory");
			Inventory inventory = g.Add<Inventory>();
			// Four category icons.
			inventory.IkonyKategorii = new[] { Blank("cat_glina"), Blank("cat_farby"), Blank("cat_wzorki"), Blank("cat_ornamenty") };
			// White clay is an owned, free item and also the inventory's default clay.
			inventory.DefaultGlina = Item(g, 100, ShopCategory.Glina, 0, true, "glina_biala");
			Item(g, 101, ShopCategory.Glina, 0, true, "glina_czerwona");
			Item(g, 102, ShopCategory.Glina, 150, false, "glina_czarna");
			// Item returns the Materialy component, so per-kind flags such as Farba or Height are
			// set on its result.
			Item(g, 1, ShopCategory.Farby, 50, false, "farba_czerwona").Farba = true;
			Item(g, 2, ShopCategory.Farby, 80, false, "farba_niebieska").Farba = true;
			Item(g, 3, ShopCategory.Farby, 120, false, "farba_zolta").Farba = true;
			Item(g, 4, ShopCategory.Farby, 400, false, "farba_czarna").Farba = true;
			Item(g, 10, ShopCategory.Wzorki, 100, false, "wzorek_zygzak").Height = 2;
			Item(g, 11, ShopCategory.Wzorki, 150, false, "wzorek_fale").Height = 3;
			// This is a free, owned item in the Dummy category.
			Item(g, 200, ShopCategory.Dummy, 0, true, "wzorek_pusty");
			// The ornaments are built as children of the inventory, like the other items.
			Ornaments(g);

			GameObject box = Obj("Mailbox", g.transform);
			Mailbox mailbox = inventory.mailbox = box.Add<Mailbox>();
			// The arguments are index, photo, reply, pay, required sent pots and required sold
			// pots. For example, mail 1 has a photo and a reply, pays 150 and needs one sent pot,
			// while mail 2 needs one sold pot.
			mailbox.Mails = new[]
			{
				Mail(box, 0, false, false, 0, 0, 0),
				Mail(box, 1, true, true, 150, 1, 0),
				Mail(box, 2, false, false, 0, 0, 1),
				Mail(box, 3, true, false, 200, 1, 0),
				Mail(box, 4, false, false, 0, 0, 0),
			};
			// Only mail 4 also unlocks quests.
			mailbox.Mails[4].UnlockQuests = true;
			return inventory;
		}

		/// <summary>The ornament items with their meshes; the print shop scene holds them too.</summary>
		public static Materialy_Ornament[] Ornaments(GameObject inventory)
		{
			// Each ornament is a Materialy item with a Materialy_Ornament on the same object: ids
			// 1001 and 1005, costing 250 and 500.
			Materialy_Ornament[] ornaments = { Item(inventory, 1001, ShopCategory.Ornaments, 250, false, "ornament_1001").gameObject.Add<Materialy_Ornament>(),
				Item(inventory, 1005, ShopCategory.Ornaments, 500, false, "ornament_1005").gameObject.Add<Materialy_Ornament>() };
			// Bulges of 0.3 and 0.6 give middle radii of 1.3 and 1.6.
			ornaments[0].Mesh = Lathe(9, 16, 0.3f);
			ornaments[1].Mesh = Lathe(9, 16, 0.6f);
			return ornaments;
		}

		static Materialy Item(GameObject inventory, int id, ShopCategory kind, int price, bool owned, string texture)
		{
			// Objects are named "Item " plus the id, for example "Item 102". The texture and shop
			// icon share one name.
			Materialy m = Obj("Item " + id, inventory.transform).Add<Materialy>();
			m.id = id;
			m.Kategoria = kind;
			m.Cena = price;
			m.Kupiony = owned;
			m.TeksturaName = texture;
			m.IkonaSklepowaName = texture;
			// Every item gets the same single bump name and burned texture name.
			m.TeksturaBump = new[] { "bump" };
			m.TeksturaBurnedName = new[] { "wypalona" };
			return m;
		}

		/// <summary>Mail n reads its texts as MAIL_n; its folder (_emails/English/Mail n) holds an ordered pot.</summary>
		static Email Mail(GameObject box, int n, bool photo, bool reply, int pay, int sent, int sold)
		{
			Email e = Obj("Mail" + n, box.transform).Add<Email>();
			// The text ID and picture name both carry n: mail 3 uses "MAIL_3" and "order3".
			e.TrescID = "MAIL_" + n;
			e.isPhoto = photo;
			e.isReply = reply;
			e.KasaZaZamowienie = pay;
			e.WarunekWyslanychDzbankow = sent;
			e.WarunekSprzedanychDzbankow = sold;
			e.PictureName = "order" + n;
			return e;
		}
	}
}
