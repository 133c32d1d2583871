/// <summary>
/// Declares the shared identifiers: button ids passed to the menus, menu states, tool and painting
/// modes, selector button roles and shop item categories. ShopCategory values are stored as ints in
/// SelectedBrushCategory, so reordering them changes the meaning of saved data.
/// </summary>
public enum Buttons
{
	/// <summary>
	/// Button sends each value to the HandleButton of the first menu that exists in the scene.
	/// PrintShopMenu reacts only to the Print values and Back, and ignores the rest.
	/// </summary>
	MainMenu, Back, Yes, No, Ready, Reset, Undo,
	Create, YourCollection, EmailBox, Shop, About, PottryPage, News, PremiumContent, BuyFull, QuitGame,
	GameCenter, GameCenter_Achievements, UstawMnie,
	Buy, Burn, BurnDone, GlinkaSelector, BrushesSelector, ColorsSelector, OrnametSelector,
	Auction, SellDone, SellOrdered, DestroyPot, Gallery, PrintShop, Comunity, Facebook, Logout, PotteryPageHotPot,
	NextMail, PrevMail, AcceptQuest,
	OnlineHelp, MoreGames, AdresWWW, MuteSound, RestoreTransactions, LanguageMenuButton,
	LanguageButtonEN, LanguageButtonFR, LanguageButtonIT, LanguageButtonPL, LanguageButtonDE, LanguageButtonCN,
	LanguageButtonJP, LanguageButtonES, LanguageButtonRU, LanguageButtonKR, LanguageButtonPT, LanguageButtonAR,
	TakePhoto, TakePhoto2, SharePhoto, ChangeBackground, ExitGallery, AcceptPhoto, DiscardPhoto,
	PrintSizeS, PrintSizeM, PrintSizeL, PrintEmail, PrintUploadModel, PrintUploadTexture, PrintUploadWeb
}

public enum MenuState
{
	MainMenu, Modeling, Painting, ItemsSelector, Burn, Collection, Auction, Shop, About, EmailBox, OrderPreview,
	PhotoPage, PotteryPageSend, PotteryPageSendSuccess, PremiumContent, News, PortalWelcome, ShareWelcome,
	Quests, SelectLanguage, GalleryControl, GalleryPhotoFrame
}

public enum Themes { NIC, Gniecenie, Wypalanie, Malowanie, Kolekcja, Aukcja, Photo }

public enum ToolMode { None, Gniecenie, Malowanie, Wypalanie, Reset, Demo, UnDemo }

public enum MalowanieMode { None, Farby, Wzorki, Material, Uszy }

public enum SelectorButtonMode { SelectPen, SelectShopCategory, SelectShopItem, CollectionItem, SelectMaterialCategory }

// Jeden rodzaj przedmiotu na wartość: gliny, farby, wzorki i ornamenty.
public enum ShopCategory { Dummy, Glina, Farby, Wzorki, Ornaments }

public enum eMenuPages { }

public enum eEventType { }
