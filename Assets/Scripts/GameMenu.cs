/*
 * Drives the app's menu: it holds one MenuPage reference per screen, sends every button press to a
 * handler chosen by the current menu_state, and runs page transitions. A transition is three calls
 * in order. SwithTo blocks input, picks the target page and camera move, plays the "Fade In" clip
 * and tells the old page onWylot. onWylotEnd plays "Fade Out", moves the GUI camera to the target,
 * unblocks input and tells the new page onWlotStart; onWlotEnd then makes the target the active
 * page and updates menu_state. Update pushes Fade into the fade materials each frame and turns the
 * Escape key into a button press.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Prime31;
using LorlaRix_SmartLib;

public class GameMenu : MonoBehaviour
{
	[HideInInspector]
	public eMenuPages selectedPage;

	/// <summary>
	/// Set in Awake; the last GameMenu to wake replaces any earlier one, which only triggers a log
	/// message.
	/// </summary>
	public static GameMenu instance;
	
	public Material DynamicFadeMaterial1;
	
	public Material[] FadeMaterials;
	
	/// <summary>
	/// Copied into the alpha of every FadeMaterials entry by Update each frame; Start resets it to
	/// 0.
	/// </summary>
	public float    Fade;
    
	/// <summary>
	/// Selects the handler HandleButton uses. It changes only in onWlotEnd, so until a transition
	/// completes, presses still reach the previous page's handler.
	/// </summary>
	public MenuState menu_state;
	public MenuState next_menu_state;
	
	/// <summary>
	/// True from SwithTo (or DelayedStart) until onWlotEnd; while it is set, Update ignores the
	/// Escape key.
	/// </summary>
	private bool menu_is_being_switched;
	
	public MenuPage MainMenuPage;
	public MenuPage ModelingPage;
	public MenuPage PaintingPage;
	public MenuPage CollectionPage;
	public MenuPage ShopPage;
	public MenuPage ItemsSelector;
	public MenuPage AboutPage;
	public MenuPage BurnPage;
	public MenuPage SellPage;
	public MenuPage EmailBox;
	public MenuPage PhotoPage;
	public MenuPage ComunitySendPage;
	public MenuPage PremiumContentPage;
	public MenuPage NewsPage;
	public MenuPage PortalWelcomePage;
	public MenuPage ShareWelcomePage;
	public MenuPage QuestsPage;
	public MenuPage ComunitySendSuccessPage;
	public MenuPage SelectLanguagePage;
	
	public OrderPreview OrderPrev;
	/// <summary>
	/// Page currently shown; it receives onWylot and onWylotEnd when being left, and is replaced by
	/// TargetMenu in onWlotEnd.
	/// </summary>
	public MenuPage AktywneMenu;
	
	public CameraMoveControl CameraControl;
	/// <summary>
	/// Page being entered, set by SwithTo or DelayedStart and read by onWylotEnd and onWlotEnd.
	/// </summary>
	private MenuPage TargetMenu;
	
	public GameObject GUICameraHandler;
	public Camera GUICamera;
	public Camera MainCamera;
	
	public WheelControl Globus;
	
	/// <summary>
	/// Delay in seconds for the Invoke calls that open external pages or leaderboards after a
	/// button press.
	/// </summary>
	public float waitTime = (0.3f);
	
	public CollectionPage collection_page;
	public ComunityPage community_page;
	public LanguageFlag SelectedLanguageIndicator;
	
	void Awake(){

		if(instance != null){
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		}
		instance = this;
		
		menu_is_being_switched = false;
		collection_mode = false;
		instant_camera_move = false;
		
		// Collected once here, so glue masters created later are not switched off by
		// MoveGUICamera.
		Object[] glueObjects = FindObjectsOfType(typeof (IconGlueMaster));
		GlueMasters = (IconGlueMaster[])(glueObjects);

	}
	
	public Burn burnController;
	private IconGlueMaster[] GlueMasters;
	
	// Use this for initialization
	void Start (){
		// Parks the GUI camera on the main menu before DelayedStart plays the first transition.
		MoveGUICamera(MainMenuPage);
		Fade = 0;
		// The first page entry runs 0.02 s later through DelayedStart rather than in Start itself.
		Invoke ("DelayedStart", 0.02f);
		
		// Shows "UID:" plus the upper-cased start of the SHA1 of "PO_" and the device identifier.
		// It keeps five characters, or fewer if the identifier is shorter: an identifier of length
		// 3 gives three characters. GetRefundData sends the same value.
		_RefundID.text = "UID:" + SHA1.Hash("PO_" + SystemInfo.deviceUniqueIdentifier).Substring(0,Mathf.Min(SystemInfo.deviceUniqueIdentifier.Length,5)).ToUpper();
	}

	/// <summary>
	/// Performs the opening transition without SwithTo: it sets the switching flag and target page,
	/// starts the target's entry and plays "Fade Out", so only onWlotEnd remains to finish it. The
	/// collection branch moves the camera instantly and needs the "Start In Collection" flag to
	/// still be 1 while SwitchToCollection runs.
	/// </summary>
	private void DelayedStart(){
		if(PlayerPrefs.GetInt("Start In Collection", 0) == 1){
			
			menu_is_being_switched = true;
		    next_menu_state = CollectionPage.IdentyfikatorMenu;
			
			TargetMenu = CollectionPage;
			TargetMenu.BroadcastMessage("onWlotStart", SendMessageOptions.DontRequireReceiver); 

			instant_camera_move = true;
			GetComponent<Animation>().Play("Fade Out");
			MoveGUICamera(TargetMenu);
			
			// With the flag still 1, SwitchToCollection only calls the selector's onWlotStart
			// instead of starting a second transition; with no saved pots it switches to the main
			// menu instead.
			SwitchToCollection();
			CameraControl.WlotInstant();
			ThemeControl.instance.PodmienDzbanek();
			ThemeControl.instance.ManualInit(Themes.Kolekcja);
			
		} else {
			
			menu_is_being_switched = true;
		    next_menu_state = MainMenuPage.IdentyfikatorMenu;
			
			TargetMenu = MainMenuPage;
			TargetMenu.BroadcastMessage("onWlotStart", SendMessageOptions.DontRequireReceiver); 
			
			GetComponent<Animation>().Play("Fade Out");
			MoveGUICamera(TargetMenu);
		}
		// Cleared after both branches, so the collection start applies to one launch only.
		PlayerPrefs.SetInt("Start In Collection",0);
	}
	
	/// <summary>
	/// Subscribed here and removed in OnDisable, so each enable adds exactly one handler. The
	/// success and error events of community sending both go to OnComunitySendEvent, which opens
	/// ComunitySendSuccessPage either way.
	/// </summary>
	void OnEnable(){
		// listen for opening a facebook session
		FacebookManager.sessionOpenedEvent += OnFBSessionOpenedEvent;
		FacebookManager.loginFailedEvent += OnFBloginFailedEvent;
		
		onComunitySendSuccess += OnComunitySendEvent;
		onComunitySendError += OnComunitySendEvent;
	}
	
	void OnDisable(){
		// remove listeners
		FacebookManager.sessionOpenedEvent -= OnFBSessionOpenedEvent;
		FacebookManager.loginFailedEvent -= OnFBloginFailedEvent;		
		
		onComunitySendSuccess -= OnComunitySendEvent;
		onComunitySendError -= OnComunitySendEvent;
	}	
	
	// Update is called once per frame
	void Update (){
		setFade(Fade);
		
		if(menu_state == MenuState.Collection)
			CollectionPage.SendMessage("ActiveUpdate",SendMessageOptions.DontRequireReceiver);
	
		// Escape becomes a UstawMnie press. Handlers test Input.GetKeyUp(KeyCode.Escape)
		// themselves, which is still true because HandleButton runs within this same frame.
		if(Input.GetKeyUp(KeyCode.Escape)){
			if(!menu_is_being_switched){
				HandleButton(Buttons.UstawMnie);
			}
		}
	}

	private bool collection_mode;
	/// <summary>
	/// Set by SwithTo and cleared by onWylotEnd; while it is true, HandleButton drops every press,
	/// including the tutorial report.
	/// </summary>
	private bool block_input;
	
	/// <summary>
	/// Entry point for every button: it reports the press to SuperTutorial when an instance exists,
	/// then dispatches by menu_state. A state with no case, or the empty HandlePhotoPage, makes the
	/// press do nothing.
	/// </summary>
	public void HandleButton(Buttons button_id){
		if(block_input){
			return;
		}
		
		// inform SuperTutorial system about button being pressed 
		if(SuperTutorial.instance) {
			SuperTutorial.instance.ReportButton(button_id);
		}
		
		switch(menu_state){
			case MenuState.MainMenu:{
				HandleMainMenu(button_id);
			} break;
		
			case MenuState.Shop:{
				HandleShop(button_id);
			} break;
		
			case MenuState.Collection:{
				HandleCollection(button_id);
			} break;
		
			case MenuState.About:{
				HandleAbout(button_id);
			} break;
		
			case MenuState.Modeling:{
				HandleModeling(button_id);
			} break;
		
			case MenuState.Painting:{
				HandlePainting(button_id);
			} break;
		
			case MenuState.ItemsSelector:{
				HandleItemsSelector(button_id);
			} break;
		
			case MenuState.Burn:{
				HandleBurning(button_id);
			} break;
			
			case MenuState.Auction:{
				HandleAuction(button_id);
			} break;
			
			case MenuState.OrderPreview:{
				HandleOrderPreview(button_id);
			} break;
			
			case MenuState.EmailBox:{
				HandleEmailBox(button_id);
			} break;
			
			case MenuState.PhotoPage:{
				HandlePhotoPage(button_id);
			} break;
			
			case MenuState.PotteryPageSend:{
				HandlePotteryPageSend(button_id);
			} break;
			
			case MenuState.PremiumContent:{
				HandlePremiumContentPage(button_id);
			} break;
	
			case MenuState.News:{
				HandleNewsPage(button_id);
			} break;
			
			case MenuState.PortalWelcome:{
				HandlePortalWelcomePage(button_id);
			} break;
			
			case MenuState.ShareWelcome:{
				HandleShareWelcomePage(button_id);
			} break;
			
			case MenuState.Quests:{
				HandleQuestsPage(button_id);
			} break;
			
			case MenuState.PotteryPageSendSuccess:{
				HandlePotteryPageSendSuccess(button_id);
			} break;
			
			case MenuState.SelectLanguage:{
				HandleSelectLanguage(button_id);
			} break;
		}
	}
	
	public TextMesh _RefundID;
	public GameObject _RestoreButton;
	
	/// <summary>
	/// Each branch returns after switching, so one press triggers one transition. Resetting "Start
	/// In Collection" makes SwitchToCollection use the full SwithTo transition.
	/// </summary>
	public void HandleQuestsPage(Buttons button_id){
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwithTo(MainMenuPage, Themes.NIC, false);
			return;
		}
		if(button_id == Buttons.YourCollection){
			PlayerPrefs.SetInt("Start In Collection",0);
			SwitchToCollection();
			return;
		}
		if(button_id == Buttons.AcceptQuest){
			print ("Buttons.AcceptQuest");
			QuestsClient.singleton.AcceptQuest();
			SwithTo(MainMenuPage, Themes.NIC, false);
		}
	}
	
	public void HandlePotteryPageSendSuccess(Buttons button_id){
		if(button_id == Buttons.PotteryPageHotPot){
			// Appends Time.time to the query string before opening the page, then returns to the
			// collection.
			Application.OpenURL("http://www.pottery-portal.example/gallery/filter/by/date-desc?dummy="+Time.time);
			SwitchToCollection();
		}
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwitchToCollection();
		}
	}
	
	public void HandlePortalWelcomePage(Buttons button_id){
		// Opens the portal at once, without the waitTime delay used on the main menu, and returns
		// to the main menu.
		if(button_id == Buttons.PottryPage){
			PottryPageAction();
			SwithTo(MainMenuPage, Themes.NIC, false);
		}
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwithTo(MainMenuPage, Themes.NIC, false);
		}
	}
	
	public void HandleShareWelcomePage(Buttons button_id){
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwitchToCollection();
		}
		// Only starts the login; the session-opened event later leads to OnFBSessionOpenedEvent.
		if(button_id == Buttons.Facebook){
			FacebookLorlaRix.Login();
		}
	}
	
	public void HandleNewsPage(Buttons button_id){
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwithTo(MainMenuPage, Themes.NIC, false);
		}
	}
	
	private void HandleMainMenu(Buttons button_id){
		// Escape on the main menu quits the application.
		if(Input.GetKeyUp(KeyCode.Escape)){
			Application.Quit();
		}
		
		// Creation needs a free save slot. Create state 0 is promoted to 1 before the checks, so a
		// fresh start opens modeling; state 1 also opens modeling, and state 2 resumes painting.
		// Any other value only refreshes and activates the order preview.
		if(button_id == Buttons.Create){
			if(SaveGame.instance.getSavedDzbaneksNo() < SaveGame.instance.MaxDzbaneksNo){
				OrderPrev.UpdatePhoto();
				OrderPrev.ActivateOrder();
				if(SaveGame.getCreateState() == 0)
					SaveGame.setCreateState(1);
				if(SaveGame.getCreateState() == 1){
					SwithTo(ModelingPage, Themes.NIC, false);
					Picker.instance.ActivateMode(ToolMode.Gniecenie);
				}
				if(SaveGame.getCreateState() == 2){
					SwithTo(PaintingPage, Themes.NIC, false);
					Picker.instance.ActivateMode(ToolMode.Malowanie);
				}
			}
		}
		
		if(button_id == Buttons.Shop){
			OrderPrev.UpdatePhoto();
			OrderPrev.ActivateOrder();
			SwithTo(ShopPage, Themes.NIC, false);
			ShopPage.BroadcastMessage("OpenShop", SendMessageOptions.DontRequireReceiver);
		}
	
		if(button_id == Buttons.YourCollection){
			SwitchToCollection();
		}
		if(button_id == Buttons.EmailBox){
			// The mail button opens the quests page instead of the mailbox whenever isQuestActive
			// returns true.
			if(isQuestActive()){
				QuestsPage.BroadcastMessage("OpenNormal", SendMessageOptions.DontRequireReceiver);
				SwithTo(QuestsPage, Themes.NIC, false);
			}else{
				EmailBox.BroadcastMessage("OpenNormal", SendMessageOptions.DontRequireReceiver);
				SwithTo(EmailBox, Themes.NIC, false);
			}
		}
		if(button_id == Buttons.About){
			SwithTo(AboutPage, Themes.NIC, false);
			// SwithTo switches demo mode off again when the about page is left for the main menu.
			Picker.instance.EnableDemoMode(true);
		}
		if(button_id == Buttons.PottryPage){
			if(SaveGame.ShowNoInternetAlert()) {
				return;
			}
			// On first use this shows the welcome page and stores the flag; later presses open the
			// portal after waitTime.
			if(PlayerPrefs.GetInt("PortalWelcome", 0) == 0){
				PlayerPrefs.SetInt("PortalWelcome", 1);
				SwithTo(PortalWelcomePage, Themes.NIC, false);
			}else
				Invoke("PottryPageAction", waitTime);
		}
		if(button_id == Buttons.BuyFull){
			PlayerPrefs.SetInt("PageUsed",1);
			Application.OpenURL("market://details?id=pl.lorlarix.pottery");
		}
		if(button_id == Buttons.PremiumContent){
			// Nothing happens when no premium item is left to buy.
			if(IAPStore.singleton.itemsLeftToBuy() == 0)
				return;
			PremiumContentPage.SendMessage("CreateItems",  SendMessageOptions.DontRequireReceiver);
			SwithTo(PremiumContentPage, Themes.NIC, false);
		}
		if(button_id == Buttons.QuitGame){
			Application.Quit();
		}
		if(button_id == Buttons.GameCenter){
			Invoke("ShowLeaderBoards", waitTime);
		}
		if(button_id == Buttons.GameCenter_Achievements){
			Invoke("ShowAchievements", waitTime);
		}
		if(button_id == Buttons.News){
			if(SaveGame.ShowNoInternetAlert()) {
				return;
			}
			News.instance.newsRed();
			SwithTo(NewsPage, Themes.NIC, false);
		}
	}
	
	/// <summary>
	/// Called through Invoke after waitTime; does nothing when no GameCenterObject instance exists.
	/// </summary>
	public void ShowLeaderBoards(){
		if(GameCenterObject.instance){
				GameCenterObject.instance.ShowLeaderBoards();
		}
	}
	
	public void ShowAchievements(){
		if(GameCenterObject.instance){
				GameCenterObject.instance.ShowAchievements();
		}
	}
	
	public void EnterCollectionMode(bool mode){
		collection_mode = mode;
	}

	private void PottryPageAction(){
		PlayerPrefs.SetInt("PageUsed",1);
		
			Application.OpenURL("http://www.pottery-portal.example");
		
	}

	/// <summary>
	/// Leaving the shop deactivates the order preview that HandleMainMenu activated on entry, and
	/// broadcasts CloseShop after the transition has started.
	/// </summary>
	private void HandleShop(Buttons button_id){
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			OrderPrev.DeactivateOrder();
			SwithTo(MainMenuPage, Themes.NIC, false);
			ShopPage.BroadcastMessage("CloseShop", SendMessageOptions.DontRequireReceiver);
		}
	
		if(button_id == Buttons.Buy){
			Inventory.instance.BuySelectedItem();
		}
	}
	
	/// <summary>
	/// Presses are ignored while the collection page is logging in to the community or an order is
	/// being sent.
	/// </summary>
	private void HandleCollection(Buttons button_id){
		if(collection_page.comunity_login){
			return;
		}
		
		if(OrderPreview.instance.sending){
			return;
		}
		
		if(button_id == Buttons.PrintShop){
			if(SaveGame.ShowNoInternetAlert()) {
					return;
				}
				OrderPrev.DeactivateOrder();
				SwithTo(PhotoPage, Themes.Photo, false);
				// The print path sets "Printer Mode" after starting the switch to the photo page;
				// the Gallery path below sets "Gallery Mode" instead.
				PlayerPrefs.SetInt("Printer Mode", 1);
		}
		if(button_id == Buttons.Comunity){
			if(SaveGame.ShowNoInternetAlert()) {
					return;
				}
			OrderPrev.DeactivateOrder();
			print("sesja = "+FacebookLorlaRix.isSessionValid() );
			// Without a valid session the share welcome page opens; with one, the user-info
			// request starts as if a session had just opened.
			if(!FacebookLorlaRix.isSessionValid()){				
				SwithTo(ShareWelcomePage, Themes.NIC, false);	
				
			}else{
				OnFBSessionOpenedEvent();
			}
		}
		if(button_id == Buttons.Gallery){
			OrderPrev.DeactivateOrder();
			PlayerPrefs.SetInt("Gallery Mode", 1);
			SwithTo(PhotoPage, Themes.Photo, false);
		}
		// Returning to the main menu schedules a load with id -1 and sets PaintedDzbaneksNo to 1.
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwithTo(MainMenuPage, Themes.Gniecenie, true);
			SaveGame.instance.SheduleLoadCollectionDzban(-1);
			OrderPrev.DeactivateOrder();
			// kasowanie aktualnego photo
			SaveGame.PaintedDzbaneksNo = 1;
		}
		if(button_id == Buttons.Auction){
				Sounds.instance.Sell.Play();
				SwithTo(SellPage, Themes.Aukcja, false);
				SellPage.BroadcastMessage("EnterAuction", false, SendMessageOptions.DontRequireReceiver);
				OrderPrev.DeactivateOrder();
		}
		
		if(button_id == Buttons.SellOrdered){
				OrderPrev.SendOrder();
		}
		
		// Deletes the selected pot's save. If pots remain, the item is removed from the selector,
		// and the last collection id is selected, scheduled and swapped onto the wheel. If none
		// remain, the menu goes back to the main page.
		if(button_id == Buttons.DestroyPot){
			//trzeba znalezc wskaznik na selector
			MenuSelector mySelector = (MenuSelector) CollectionPage.GetComponentInChildren(typeof(MenuSelector));
			
			SaveGame.instance.DeleteDzbanek(Inventory.instance.getCollectionItem().saveID);
			
			if(SaveGame.instance.getSavedDzbaneksNo() > 0){
				mySelector.getSelection().DeleteItem();
			}
			
			if(SaveGame.instance.getSavedDzbaneksNo() > 0){
			//wybranie ostatnio edytowanego dzbana
			mySelector.manualSelectCollectionItem(SaveGame.instance.getLastCollectionID());
		
					SaveGame.instance.SheduleLoadCollectionDzban( SaveGame.instance.getLastCollectionID() );
					
					PotterWheel.instance.PodmienDzbanekKolekcja();
			}
			if(SaveGame.instance.getSavedDzbaneksNo()  == 0){
				//wyjscie na modelbox
				SwithTo(instance.MainMenuPage, Themes.Gniecenie, true);
			}
		}
	}
	
	/// <summary>
	/// Requests user info and subscribes for its completion; eventFacebookUserInfoDone removes
	/// itself, so each subscription handles one reply.
	/// </summary>
	private void OnFBSessionOpenedEvent()
	{
		print("------------------- OnFBSessionOpenedEvent ");
		FacebookLorlaRix.getUserInfo();
		FacebookLorlaRix.onFacebookUserInfoDone += eventFacebookUserInfoDone;
	}	
	private void eventFacebookUserInfoDone()
	{
		FacebookLorlaRix.onFacebookUserInfoDone -= eventFacebookUserInfoDone;
		// The send page opens only when both the permission check and the session check pass;
		// otherwise the share welcome page is shown again.
		if(FacebookLorlaRix.isAllowed() && FacebookLorlaRix.isSessionValid()){
			OpenComunitySendPage();
		}else{
			SwithTo(ShareWelcomePage, Themes.NIC, false);
		}
	}
	
	private void OnFBloginFailedEvent( P31Error error )
	{
		print("---------------------- OnFBloginFailedEvent = " + error);
	}
	

	
	/// <summary>
	/// Static events raised outside this class; OnEnable and OnDisable attach and detach
	/// OnComunitySendEvent.
	/// </summary>
	public static System.Action onComunitySendSuccess;
	public static System.Action onComunitySendError;
	
	private void OnComunitySendEvent(){
		SwithTo(ComunitySendSuccessPage, Themes.NIC, false);
	}
	
	public void OpenComunitySendPage(){
		MenuSelector coll = (MenuSelector)CollectionPage.GetComponentInChildren(typeof(MenuSelector));
		// The photo name is "Dzban" plus the selected id, so selection 4 gives "Dzban4". It is
		// stored in PlayerPrefs and passed to the page's OpenNormal.
		PlayerPrefs.SetString("UploadWallPhotoName", "Dzban"+coll.getSelectionID());
		
		SwithTo(ComunitySendPage, Themes.NIC, false);
		
		
		instance.ComunitySendPage.SendMessage("OpenNormal",  PlayerPrefs.GetString("UploadWallPhotoName"), SendMessageOptions.DontRequireReceiver);
				
		OrderPrev.DeactivateOrder();
		
		// Every opening of the send page increments the published count and submits the new total.
		SaveGame.PublishedDzbaneksNo++;
		GameCenterObject.instance.SubmitHighscore("id.lcp.SharedTotal", SaveGame.PublishedDzbaneksNo);
		GameCenterObject.instance.SubmitAchievement("LCP_S03");
		
	}
	
	private void HandleModeling(Buttons button_id){
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			// Saves the pot before leaving, and resets the tool mode after the switch starts.
			Picker.instance.Save();
			SwithTo(MainMenuPage, Themes.NIC, false);
			Picker.instance.ActivateMode(ToolMode.None);
			ModelingPage.BroadcastMessage("HidePhoto", SendMessageOptions.DontRequireReceiver);
			OrderPrev.DeactivateOrder();
		}
		
		if(button_id == Buttons.Reset){
			Picker.instance.Reset(false);
		}
		
		if(button_id == Buttons.Burn){
		
			MainmenuPage.allowAskForReview = true;
			// The burn theme is switched directly, and SwithTo gets Themes.NIC, so the camera
			// takes the Wlot/Wylot path based on BurnPage.DzbanekCentrum.
			ThemeControl.instance.SwithTheme(Themes.Wypalanie, false);
			
			SwithTo(BurnPage, Themes.NIC, false);
			Picker.instance.ActivateMode(ToolMode.Wypalanie);
			Picker.instance.LosujBumpa();
			BurnPage.BroadcastMessage("StartBurning", SendMessageOptions.DontRequireReceiver);
			
			OrderPrev.DeactivateOrder();
		
		}
		
		// Fills the selector with glinki, preselects the glinka_id of the current save and sets
		// Material mode, which HandleItemsSelector uses to return to modeling.
		if(button_id == Buttons.GlinkaSelector){
			SwithTo(ItemsSelector, Themes.NIC, false);
			BrushSelectorPage page = (BrushSelectorPage)ItemsSelector.GetComponent(typeof(BrushSelectorPage));
			
			Inventory.instance.SetSelectors(page.CategorySelector, page.BrushSelector);
			Inventory.instance.FillGlinkiSelector();
			page.BrushSelector.ManualItemSelect(Picker.instance.getSave().glinka_id);
			
			Picker.instance.malowanie_mode = MalowanieMode.Material;
		}
	}
	
	private void HandlePainting(Buttons button_id){
		if(button_id == Buttons.Ready){
			DzbanekIsReady();
		}
		
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			Picker.instance.Save();
			SwithTo(MainMenuPage, Themes.NIC, false);
			Picker.instance.ActivateMode(ToolMode.None);
			OrderPrev.DeactivateOrder();
		}
		
		if(button_id == Buttons.Reset){
			Picker.instance.Reset(false);
		}
		
		// The three painting selector buttons share BrushSelectorPage but fill different lists.
		// Each sets malowanie_mode, which tells HandleItemsSelector to return to painting and
		// which undo to apply.
		if(button_id == Buttons.BrushesSelector){
			SwithTo(ItemsSelector, Themes.NIC, false);
			BrushSelectorPage page = (BrushSelectorPage)ItemsSelector.GetComponent(typeof(BrushSelectorPage));
			
			Inventory.instance.SetSelectors(page.CategorySelector, page.BrushSelector);
			Inventory.instance.PaintingFillCategorySelector();
			Inventory.instance.FillWzorkiSelector();
			
			Picker.instance.malowanie_mode = MalowanieMode.Wzorki;
		}
		
		if(button_id == Buttons.ColorsSelector){
			SwithTo(ItemsSelector, Themes.NIC, false);
			BrushSelectorPage page = (BrushSelectorPage)ItemsSelector.GetComponent(typeof(BrushSelectorPage));
			
			Inventory.instance.SetSelectors(page.CategorySelector, page.BrushSelector);
			Inventory.instance.FillColorsSelector();
			
			Picker.instance.malowanie_mode = MalowanieMode.Farby;
		}
		
		if(button_id == Buttons.OrnametSelector){
	        SwithTo(ItemsSelector, Themes.NIC, false);
            BrushSelectorPage page = (BrushSelectorPage)ItemsSelector.GetComponent(typeof(BrushSelectorPage));
            
            Inventory.instance.SetSelectors(page.CategorySelector, page.BrushSelector);
            Inventory.instance.FillOrnamentsSelector();
            
            Picker.instance.malowanie_mode = MalowanieMode.Uszy;
            // Preselects the ornament stored in the current save.
            page.BrushSelector.ManualItemSelect(Picker.instance.getSave().ornament_id);
		}
	}
	
	public void HandleAuction(Buttons button_id){
		// After a sale, the pot count decides the exit. With none left it goes to the main menu;
		// otherwise the collection selector is refilled and the scheduled pot selected.
		if(button_id == Buttons.SellDone){
			Sounds.instance.Sold.Play();
			
			Sell sellControl = (Sell) SellPage.GetComponent(typeof(Sell));
			AudioSource SoldTxtSrc = (AudioSource) sellControl.SoldText.GetComponent(typeof(AudioSource));
			
			SoldTxtSrc.Stop();
			
			
			
			if(SaveGame.instance.getSavedDzbaneksNo() == 0){
				//wyjscie na modelbox
				SwithTo(MainMenuPage, Themes.Gniecenie, true);
			}else{
				//trzeba znalezc wskaznik na selector
				MenuSelector mySelector = (MenuSelector) CollectionPage.GetComponentInChildren(typeof(MenuSelector));
				//przeladowanie wszystkich dzbanow :p
				SaveGame.instance.FillCollectionSelector(mySelector);
				
				mySelector.manualSelectCollectionItem(SaveGame.instance.getSheduledDzban());			
				SwithTo(CollectionPage, Themes.Kolekcja, true);
			}
		}
	}
	
	/// <summary>
	/// In Wzorki, Farby or Uszy mode, only Create leaves, back to painting, and clears the mode. In
	/// any other mode, such as Material from the glinka selector, any press returns to modeling and
	/// leaves the mode unchanged. Undo then acts only for Wzorki and Farby.
	/// </summary>
	private void HandleItemsSelector(Buttons button_id){
		//Modeling
		if(Picker.instance.malowanie_mode == MalowanieMode.Wzorki || Picker.instance.malowanie_mode == MalowanieMode.Farby || Picker.instance.malowanie_mode == MalowanieMode.Uszy){
			if(button_id == Buttons.Create){
				SwithTo(PaintingPage, Themes.NIC, false);
				Picker.instance.malowanie_mode = MalowanieMode.None;
			}
		}else
			SwithTo(ModelingPage, Themes.NIC, false);
		
		if(button_id == Buttons.Undo){
			if(Picker.instance.malowanie_mode == MalowanieMode.Wzorki){
				Picker.instance.UndoWzorek();
			}
			
			if(Picker.instance.malowanie_mode == MalowanieMode.Farby){
				Picker.instance.UndoFarbe();
			}
		}
	}

	/// <summary>
	/// Every language button selects its language and returns to the about page; MainMenu or Escape
	/// returns without changing it.
	/// </summary>
	private void HandleSelectLanguage(Buttons button_id){
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonEN){
			TextManager.SelectLanguage(SystemLanguage.English);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonFR){
			TextManager.SelectLanguage(SystemLanguage.French);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonIT){
			TextManager.SelectLanguage(SystemLanguage.Italian);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonPL){
			TextManager.SelectLanguage(SystemLanguage.Polish);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonDE){
			TextManager.SelectLanguage(SystemLanguage.German);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonCN){
			TextManager.SelectLanguage(SystemLanguage.Chinese);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonJP){
			TextManager.SelectLanguage(SystemLanguage.Japanese);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonES){
			TextManager.SelectLanguage(SystemLanguage.Spanish);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonRU){
			TextManager.SelectLanguage(SystemLanguage.Russian);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonKR){
			TextManager.SelectLanguage(SystemLanguage.Korean);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonPT){
			TextManager.SelectLanguage(SystemLanguage.Portuguese);
			SwithTo(AboutPage, Themes.NIC, false);
		}
		if(button_id == Buttons.LanguageButtonAR){
			TextManager.SelectLanguage(SystemLanguage.Arabic);
			SwithTo(AboutPage, Themes.NIC, false);
		}
	}
	
	private void HandleAbout(Buttons button_id){
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwithTo(MainMenuPage, Themes.NIC, false);
		}
		if(button_id == Buttons.OnlineHelp){
			if(SaveGame.ShowNoInternetAlert()) {
				return;
			}
			Invoke("OnlineHelpAction", waitTime);
		}
		if(button_id == Buttons.MoreGames){
			if(SaveGame.ShowNoInternetAlert()) {
				return;
			}
			Invoke("MoreGamesAction", waitTime);
		}
		if(button_id == Buttons.RestoreTransactions){
			if(SaveGame.ShowNoInternetAlert()){
				return;
			}
			// The refund request starts alongside the restore only when no earlier request is
			// still running.
			IAPStore.singleton.restoreCompletedTransactions();
			if(!refunding){
				StartCoroutine(GetRefundData());
			}
		}
		if(button_id == Buttons.MuteSound){
			// Toggles between 0 and 1: 1 becomes 0, and 0 becomes 1.
			SaveGame.SoundONOFF  = 1-SaveGame.SoundONOFF;
		}
		if(button_id == Buttons.AdresWWW){
			if(SaveGame.ShowNoInternetAlert()) {
				return;
			}
			Application.OpenURL("http://www.studio-site.example");
		}
		
		if(button_id == Buttons.LanguageMenuButton){
			SwithTo(SelectLanguagePage, Themes.NIC, false);
		}
	}
	
	private bool refunding = false;
	
	/// <summary>
	/// Sends the device's short UID as JSON in the data field, plus the SHA1 of that JSON in the
	/// hash field, and waits for the reply. A reply that parses to a positive integer is added with
	/// changeKapucha; an empty, non-numeric, zero or negative reply changes nothing. refunding
	/// stays true until the reply is handled.
	/// </summary>
	private IEnumerator GetRefundData(){
		refunding = true;
		string server_url = "http://refund-server.example/";
		string URL = server_url+"get_refund";
		Hashtable ht = new Hashtable();
		// Same value as the UID shown in _RefundID.
		ht.Add("uid",SHA1.Hash("PO_" + SystemInfo.deviceUniqueIdentifier).Substring(0,Mathf.Min(SystemInfo.deviceUniqueIdentifier.Length,5)).ToUpper());
		
		string _Data = Json.encode(ht);
		
		WWWForm form = new WWWForm();
		form.AddField("data", _Data);
		form.AddField("hash", SHA1.Hash(_Data));
		
		WWW www = new WWW(URL, form);
		
		yield return www;
		
		if(!string.IsNullOrEmpty(www.text)){
			int amount = 0;
			if(int.TryParse(www.text, out amount) && amount > 0){
				print("add " + amount);
				SaveGame.changeKapucha(amount);
			}
		}
		refunding = false;
	}
	
	private void OnlineHelpAction(){
		Application.OpenURL("http://www.studio-site.example/Pottery/onlinehelp/");
	}
	
	private void MoreGamesAction(){
				Application.OpenURL("market://search?q=pub:Example Studio");
				GameCenterObject.instance.SubmitAchievement("LCP_S02"); 
	}

	/// <summary>
	/// When burning ends, painting follows if any of FarbyNo, WzorkiNo or OrnamentsNo is non-zero,
	/// and create state 2 makes a later Create resume painting. Otherwise the pot goes straight to
	/// DzbanekIsReady.
	/// </summary>
	public void HandleBurning(Buttons button_id){
		if(button_id == Buttons.BurnDone){
		
		//czy jest co dodawac
		if(SaveGame.FarbyNo != 0 || SaveGame.WzorkiNo != 0 || SaveGame.OrnamentsNo != 0){
		
			SwithTo(PaintingPage, Themes.Malowanie, false);
			SaveGame.setCreateState(2);
			Picker.instance.ActivateMode(ToolMode.Malowanie);
			OrderPreview.instance.UpdatePodobienswo();
			OrderPrev.ActivateOrder();
			
		}else{
			DzbanekIsReady();
		}
		}
	}
	
	/// <summary>
	/// Back returns to the page that matches the create state; any other state leaves the page as
	/// it is.
	/// </summary>
	public void HandleOrderPreview(Buttons button_id){
		if(button_id == Buttons.Back){
			if(SaveGame.getCreateState() == 1)
				SwithTo(ModelingPage, Themes.NIC, false);
			if(SaveGame.getCreateState() == 2)
				SwithTo(PaintingPage, Themes.NIC, false);
		}
	}
	
	public void HandleEmailBox(Buttons button_id){
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwithTo(MainMenuPage, Themes.NIC, false);
			return;
		}
		if(button_id == Buttons.NextMail){
			EmailBox.BroadcastMessage("NextMail", SendMessageOptions.DontRequireReceiver);
		}
		if(button_id == Buttons.PrevMail){
			EmailBox.BroadcastMessage("PrevMail", SendMessageOptions.DontRequireReceiver);
		}
		
		if(button_id == Buttons.Yes){
			EmailBox.BroadcastMessage("SendOrder", SendMessageOptions.DontRequireReceiver);
		}
		// No returns to the collection and also starts the Wlot camera move.
		if(button_id == Buttons.No){
			SwitchToCollection();
			CameraControl.Wlot();
		}
	}
	
	public void HandlePotteryPageSend(Buttons button_id){
		if(button_id == Buttons.Yes){
			ComunitySendPage.SendMessage("SendToComunity", SendMessageOptions.DontRequireReceiver);
		}
		if(button_id == Buttons.No){
			SwitchToCollection();
		}
		if(button_id == Buttons.Logout){
			FacebookLorlaRix.Logout();
			SwitchToCollection();
		}
		// Escape, like No, returns to the collection.
		if(Input.GetKeyUp(KeyCode.Escape)){
			SwitchToCollection();
		}
	}
	
	private void HandlePhotoPage(Buttons button_id){
	
	}
	
	public void HandlePremiumContentPage(Buttons button_id){
		if(button_id == Buttons.MainMenu || Input.GetKeyUp(KeyCode.Escape)){
			SwithTo(MainMenuPage, Themes.NIC, false);
		}
		if(button_id == Buttons.Buy){
			PremiumContentPage.GetComponent<PremiumContentPage>().BuyItem();
		}
	}
	
	/// <summary>
	/// Submits the whole-black and three-colour achievements when a GameCenterObject exists, then
	/// opens the photo page, sets the tool mode to None and deactivates the order.
	/// </summary>
	public void DzbanekIsReady(){
	
        if(Picker.instance.isWholeBlack()){
            if(GameCenterObject.instance){
                GameCenterObject.instance.SubmitAchievement("LCP_S05");
            }
        }
		
		if(Picker.instance.used3DifferentColors){
		    if(GameCenterObject.instance){
                GameCenterObject.instance.SubmitAchievement("LCP_E03");
            }
		}

			SwithTo(PhotoPage, Themes.Photo, false);
		
		Picker.instance.ActivateMode(ToolMode.None);
		OrderPrev.DeactivateOrder();
	}
	
	/// <summary>
	/// With at least one saved pot, it fills the selector, selects the last edited save, schedules
	/// its load and hands the selector to OrderPreview. It then switches to the collection unless
	/// the startup flag is set. With no saved pots, it goes to the main menu.
	/// </summary>
	public void SwitchToCollection(){
		if(SaveGame.instance.getSavedDzbaneksNo() > 0){
			OrderPrev.UpdatePhoto();
			EnterCollectionMode(true);
			burnController.NormalFX.SetActiveRecursively(false);
			
			MenuSelector mySelector = (MenuSelector) CollectionPage.GetComponentInChildren(typeof(MenuSelector));
			
			SaveGame.instance.FillCollectionSelector(mySelector);
			mySelector.manualSelectCollectionItem(SaveGame.getLastEditedSaveID());
			SaveGame.instance.SheduleLoadCollectionDzban(mySelector.getSelectionID());			
			OrderPreview.instance.SetCollectionSelector(mySelector);
			
			if(PlayerPrefs.GetInt("Start In Collection", 0) != 1){
				SwithTo(CollectionPage, Themes.Kolekcja, true);
			}else{
				mySelector.onWlotStart();
			}
		}else{
			SwithTo(MainMenuPage, Themes.Gniecenie, true);
		}
	}

	/// <summary>
	/// Starts a transition; input stays blocked until onWylotEnd. A theme other than NIC is applied
	/// through ThemeControl, and the camera move is deferred to onWylotEnd as an instant one. With
	/// NIC, the camera starts Wlot or Wylot now, based on the target's DzbanekCentrum. podmien is
	/// only passed on to SwithTheme.
	/// </summary>
	public void SwithTo(MenuPage next_menu, Themes next_theme, bool podmien){
		block_input = true;
		
		WlatujacyButton.onToggle();
		next_menu.BroadcastMessage("resetSliderPos", SendMessageOptions.DontRequireReceiver);
		
		//enable new page
		menu_is_being_switched = true;
		
		next_menu_state = next_menu.IdentyfikatorMenu;
		
		
		if(AktywneMenu == AboutPage && next_menu == MainMenuPage){
			Picker.instance.EnableDemoMode(false);
		}

		if(next_theme != Themes.NIC){
			instant_camera_move = true;
			ThemeControl.instance.SwithTheme(next_theme, podmien);
		}else{
			instant_camera_move = false;
			if(next_menu.DzbanekCentrum)
				CameraControl.Wlot();
			else
				CameraControl.Wylot();
		}
		
		// Globus is active only for the main menu, collection and painting pages.
		if(next_menu == MainMenuPage ||
		   next_menu == CollectionPage ||
		   next_menu == PaintingPage)
				Globus.gameObject.SetActiveRecursively(true);
		else
				Globus.gameObject.SetActiveRecursively(false);
	
		TargetMenu = next_menu;
	
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play("Fade In");
		//send message to animation end
		AktywneMenu.BroadcastMessage("onWylot", SendMessageOptions.DontRequireReceiver); 
		}
	
	private bool instant_camera_move;
	
	/// <summary>
	/// Second step of a transition: it moves the GUI camera onto the target, notifies both pages,
	/// and performs the deferred instant camera move of a themed switch. It unblocks input,
	/// although menu_state stays on the old page until onWlotEnd.
	/// </summary>
	public void onWylotEnd(){
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play("Fade Out");
		
		MoveGUICamera(TargetMenu);
		
		//send message to animation end
		AktywneMenu.BroadcastMessage("onWylotEnd", SendMessageOptions.DontRequireReceiver); 
		TargetMenu.BroadcastMessage("onWlotStart", SendMessageOptions.DontRequireReceiver); 
		
		if(instant_camera_move){
			if(TargetMenu.DzbanekCentrum)
				CameraControl.WlotInstant();
			else
				CameraControl.WylotInstant();
		}
		
		block_input = false;
	}

	/// <summary>
	/// Last step: the target becomes the active page, menu_state follows its IdentyfikatorMenu, and
	/// Update accepts Escape again.
	/// </summary>
	public void onWlotEnd(){
		AktywneMenu = TargetMenu;
		menu_is_being_switched = false;
		
		menu_state = AktywneMenu.IdentyfikatorMenu;
		
		//send message to animation end
		AktywneMenu.BroadcastMessage("onWlotEnd", SendMessageOptions.DontRequireReceiver); 
	}
	
	/// <summary>
	/// Keeps each material's colour and replaces only its alpha; because these are shared Material
	/// objects, every renderer using one changes too.
	/// </summary>
	public void setFade(float fade){
		Color newCol;
		for(int i = 0; i < FadeMaterials.Length; i++){
			newCol = FadeMaterials[i].GetColor("_Color");
			newCol.a = fade;
			FadeMaterials[i].SetColor("_Color", newCol);	
        } 
    }
	
    /// <summary>
    /// Only the target page's IconGlueMaster keeps UpdateMe on, and GlueMasters is filled in Awake,
    /// hence the play-mode check. The handler takes the target's x and y and keeps its own z:
    /// handler (0,0,-10) and page (20,5,0) give (20,5,-10).
    /// </summary>
    public void MoveGUICamera(MenuPage target){

		if(Application.isPlaying){
			for(int i = 0; i != GlueMasters.Length; i ++){
				GlueMasters[i].UpdateMe = false;
			}
		}

		IconGlueMaster gm = target.GetComponent<IconGlueMaster>();
		if(gm != null){
			gm.UpdateMe = true;
		}

		Vector3 newPos = GUICameraHandler.transform.position;
		
		newPos.x = target.transform.position.x;
		newPos.y = target.transform.position.y;
		
		GUICameraHandler.transform.position = newPos;
    }
	
	/// <summary>
	/// If that product is bought, quests need the UnlockQuests flag. Otherwise they are active once
	/// ReadedMail reaches the mail count minus one: with 5 mails, a ReadedMail of 4 or more.
	/// </summary>
	public bool isQuestActive(){
		if(IAPStore.singleton.isProductBought("pl.lorlarix.pottery.polish")){
			if(PlayerPrefs.GetInt("UnlockQuests", 0) == 1){
				return true;
			}
			return false;
		}else if(SaveGame.ReadedMail >= Inventory.instance.mailbox.getMailsNo() - 1){
			return true;
		}
		
		return false;
	}
}
