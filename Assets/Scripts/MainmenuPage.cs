/*
 * Drives the main menu's button visibility and attention pulses from saved progress. Update pulses
 * the mail and collection icons every frame, and on every sixth frame shows or hides buttons from
 * SaveGame, IAP and GameCenter state. onWlotStart refreshes quest state and sets the IAP-icon
 * flags that this refresh reads. onWlotEnd advances mail progress when the current mail's
 * conditions are met, updates the new-mail and collection-full flags, and may show an Android
 * review prompt.
 */
using UnityEngine;
using Prime31;

public class MainmenuPage : MonoBehaviour {
	public GameObject CreateButton;
	public GameObject PageButton;
	public GameObject CollectionButton;
	public GameObject NewMail;
	public GameObject ShopButton;
	public GameObject PremiumContentButton;
	public GameObject GameCenterButton;
	public GameObject GameCenterAchievementsButton;
	public GameObject NewsButton;
	public GameObject AboutButton;
	public GameObject _ExtraIapIcon;
	public int UnlockingPremiumContentQuest;
	public GameObject CollectionFullAlert;
	public GameObject CreateFlashIcon;
	public Color CreateFlashIconColorRed;
	
	/// <summary>
	/// Static, so it is shared by every instance; each review prompt below clears it, so one grant
	/// allows one prompt.
	/// </summary>
	public static bool allowAskForReview = false;
	
	/// <summary>
	/// Frame counter that throttles the button refresh in Update.
	/// </summary>
	private int nthator = 0;
	private FastGUITextureC new_email;
	private FastGUITextureC collection_full;
	private bool is_new_mail;
	private bool is_new_quest;
	private bool is_collection_full;
	private bool quests_active;
	private bool hide_iap_button_hack = false;
	private bool m_ShowExtraIapIcon = false;
	// Use this for initialization
	void Start () {
		new_email = (FastGUITextureC)NewMail.GetComponent(typeof(FastGUITextureC));
		collection_full = (FastGUITextureC)CollectionButton.GetComponent(typeof(FastGUITextureC));
		is_new_mail = false;
		nthator= 0;
		UpdateQuestMailButton();
	}
	
	// Update is called once per frame
	void Update () {		
		// While quests are active the mail flag is cleared every frame, so only is_new_quest can
		// make NewMail pulse.
		if(quests_active)
		{
			is_new_mail = false;
		}
		
		// Sin(t*6)/2+0.5 stays within 0..1 and repeats about every 1.05 s (2π/6).
		if(is_new_mail || is_new_quest) new_email.UpdateColors(Mathf.Sin(Time.time*6)/2+0.5f);
		if(is_collection_full) collection_full.UpdateColors(Mathf.Sin(Time.time*6)/2+0.5f);
		else collection_full.UpdateColors(1);
		
		// onWlotStart sets this to 10, which already meets the >=6 test, so the next Update
		// refreshes at once.
		nthator++;
		if(nthator>=6)
		{
			nthator = 0;
			if(SaveGame.instance.getSavedDzbaneksNo()>0) CollectionButton.SetActiveRecursively(true);
			else CollectionButton.SetActiveRecursively(false);

			// The threshold of 4 matches onWlotEnd, which enables PageButton when MaxMail reaches
			// 4.
			if(SaveGame.MaxMail>=4) PageButton.SetActiveRecursively(true);			
			else 
			{
				switchObjectOff(NewsButton);
				PageButton.SetActiveRecursively(false);
			}			
			if(SaveGame.FirstEmail == 0)CreateButton.SetActiveRecursively(false);
			else CreateButton.SetActiveRecursively(true);
			
			if(SaveGame.instance.getSavedDzbaneksNo() >= SaveGame.instance.MaxDzbaneksNo)
			{
				is_collection_full = true;
			}
			else
			{
				is_collection_full = false;
			}
			
			if(SaveGame.getKapucha()==0) ShopButton.SetActiveRecursively(false);
			else ShopButton.SetActiveRecursively(true);
			
			bool show_iap = false;
			// The premium button needs both items left to buy and mail progress at or past
			// UnlockingPremiumContentQuest; hide_iap_button_hack vetoes it.
			if(SaveGame.IsAllItems()==0 && SaveGame.MaxMail >= UnlockingPremiumContentQuest)
			{
				show_iap = true;
				if(hide_iap_button_hack == true) show_iap = false;
			}
			
			if(show_iap==true) switchObjectOn(PremiumContentButton);
			else switchObjectOff(PremiumContentButton);
			
			if(m_ShowExtraIapIcon == true) _ExtraIapIcon.SetActive(true);
			else _ExtraIapIcon.SetActive(false);
						
			// With no GameCenter instance, the two GameCenter buttons keep whatever state they
			// had.
			if(GameCenterObject.instance) 
			{
				if(GameCenterObject.instance.isGCReady())
				{
					switchObjectOn(GameCenterButton);
					switchObjectOn(GameCenterAchievementsButton);
				} else {
					switchObjectOff(GameCenterButton);
					switchObjectOff(GameCenterAchievementsButton);
				}				
			}	
			
		}
		
	}
	
	/// <summary>
	/// Calls SetActiveRecursively only when the state actually changes; a destroyed or missing
	/// object is skipped by Unity's bool test.
	/// </summary>
	private void switchObjectOn(GameObject go)
	{
		if(go)
		{
			if(go.active == false)
			{
				go.SetActiveRecursively(true);
			}
		}
	}
	
	private void switchObjectOff(GameObject go)
	{
		if(go)
		{
			if(go.active == true)
			{
				go.SetActiveRecursively(false);
			}
		}
	}
	
	private void onWlotStart()
	{
		nthator = 10;
		UpdateQuestMailButton();
		
		IAPStore.singleton.UpdateAllItems();
		m_ShowExtraIapIcon = false;
	
		// The IapIconHack pref works as a small state counter. When no normal items and exactly
		// one special item remain, 0 becomes 1; if it already reads 2, it becomes 3 and the extra
		// icon shows for this visit.
		int normalItemsLeft = IAPStore.singleton.normalItemsLeftToBuy();
		int specialItemsLeft = IAPStore.singleton.specialItemsLeftToBuy();
		if(normalItemsLeft == 0 && specialItemsLeft == 1)
		{
			if(PlayerPrefs.GetInt("IapIconHack",0) == 0)
			{
				PlayerPrefs.SetInt("IapIconHack",1);
			}
			
			if(PlayerPrefs.GetInt("IapIconHack",0) == 2)
			{
				PlayerPrefs.SetInt("IapIconHack",3);
				m_ShowExtraIapIcon = true;
			}	
		}
		
		hide_iap_button_hack = false;		
		// While the pref reads 1, owning the Facebook item hides the premium button.
		if(PlayerPrefs.GetInt("IapIconHack",0) == 1)
		{
			if(IAPStore.singleton.isFacebookItemBought())
			{
				hide_iap_button_hack = true;
			}
		}
	}
	
	private void onWlotEnd()
	{
		new_email.UpdateColors(1);
		OrderPreview.instance.order_sent = false;
		
		// Progress advances only before the last mail (index Length-1); past that, each call
		// resubmits the achievement instead.
		if(SaveGame.MaxMail < (Inventory.instance.mailbox.Mails.Length-1))
		{
			// All of these must hold: the current mail's sent and sold thresholds are met, a
			// required reply has been given, and the newest mail has been read.
			if((SaveGame.SentDzbaneksNo >= Inventory.instance.current_mail.WarunekWyslanychDzbankow) &&
				(SaveGame.SoldDzbaneksNo >= Inventory.instance.current_mail.WarunekSprzedanychDzbankow))
			{
				if((SaveGame.isMailReplied == 1) || (Inventory.instance.current_mail.isReply == false))
				{
					if(SaveGame.MaxMail == SaveGame.ReadedMail)
					{
						// The counters reset before MaxMail increments, so the next mail's
						// thresholds count from zero.
						SaveGame.SentDzbaneksNo = 0;
						SaveGame.SoldDzbaneksNo = 0;
						SaveGame.isMailReplied = 0;
						SaveGame.MaxMail++;
						
						if(SaveGame.MaxMail == 4)
						{
							PageButton.SetActiveRecursively(true);	
							// Stored so a later onWlotEnd can still prompt when allowAskForReview
							// becomes true.
							PlayerPrefs.SetInt("AskForReview",1);
							if(SaveGame.instance != null && allowAskForReview)
							{
								allowAskForReview = false;
								
								bool discordEnabled = false;
                            	EtceteraAndroid.askForReview(
                            	    0,	0, 0, 
	                              "Do you like this game?",
	                              "Please review this game if you do!", discordEnabled);
							}
						}
					}
				}
			}
		}
		else if(GameCenterObject.instance != null)
		{
			GameCenterObject.instance.SubmitAchievement("LCP_H05");	
		}
		
		// Called after MaxMail may have changed, so current_mail reflects the new progress.
		Inventory.instance.UpdateCurrentMail();
		is_new_mail = false;
		if(SaveGame.MaxMail != SaveGame.ReadedMail) is_new_mail = true;
		// The indicator also lights before the first email and while a reply is pending.
		if(SaveGame.FirstEmail == 0 || SaveGame.ReplyEmail == 1) is_new_mail = true;
		
		// With FirstEmail at 0, the first branch is entered but its inner check blocks it, so
		// neither the flag nor the flash color changes.
		if(SaveGame.instance.getSavedDzbaneksNo() >= SaveGame.instance.MaxDzbaneksNo || SaveGame.FirstEmail == 0)
		{
			if(SaveGame.FirstEmail != 0)
			{
				is_collection_full = true;
				CreateFlashIcon.SendMessage("setColor", CreateFlashIconColorRed, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			if(SaveGame.FirstEmail != 0)
			{
				CreateFlashIcon.SendMessage("restoreColor", SendMessageOptions.DontRequireReceiver);
				is_collection_full = false;
			}
		}
		
		// The two nested ifs mean both the static permission and the stored pref are needed; the
		// prompt size is 4*42 = 168 by 168.
		if(allowAskForReview)
		if(PlayerPrefs.GetInt("AskForReview", 0) == 1)
		{
			allowAskForReview = false;
			
			if(SaveGame.instance != null)
			{
				bool discordEnabled = false;
            	EtceteraAndroid.askForReview(0, 
	                              4*42, 4*42, //Size( width = 4.0*42.0 points height = 4.0*42.0 points )
	                              "Do you like this game?",
	                              "Please review this game if you do!", discordEnabled);
			}
		}
	}
	
	private void UpdateQuestMailButton()
	{
		// NewMail is shown only when a quest is cached. CalcQuestDay runs before PrepareQuest in
		// this order.
		this.quests_active = GameMenu.instance.isQuestActive();
		if(quests_active)
		{
			QuestsClient.singleton.CalcQuestDay();
			if(QuestsClient.singleton.isQuestCached()==true) NewMail.SetActive(true);			
			else NewMail.SetActive(false);
			
			QuestsClient.singleton.PrepareQuest(); // set new quest day
		}
		
		if(SaveGame.QuestNewLoaded == 1) is_new_quest = true;
		else is_new_quest = false;		

		// A pending quest reply forces the flag on even when no new quest was loaded.
		if(SaveGame.QuestNewReply == 1) is_new_quest = true;
	}
}
