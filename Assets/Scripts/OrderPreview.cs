/*
 * Shows the photo of the pot the player was asked to make, taken from the current mail or from an
 * accepted quest, and scores the player's pot against that saved order. UpdatePhoto loads the
 * ordered DzbanekSave. While the preview is activated, Update rescores shape and paint and lights
 * up to five stars for each score. SendOrder, or SendQuestOrder for quests, totals both scores,
 * pays out or completes the quest when the total passes 140, removes the pot from the collection
 * and starts the progress bar. OrderSent then records the outcome and hides the frame.
 * movePhotoFrame runs every frame to drag, pinch-scale and ease the frame inside the viewport.
 */
using UnityEngine;
using System;

public class OrderPreview : MonoBehaviour
{
	private Camera GUICamera;
	
	public GameObject Photo;
	public GameObject Slider;
	public GameObject PhotoFrame;
	public GameObject ProgressBarBox;
	public GameObject ProgressBar;
	
	public GameObject[] GwiazdkiKsztaltu;
	public GameObject[] GwiazdkiZnaczkow;
	
	public GameObject QuestPicture;
	
	private Vector3 orginal_photo_pos;
	
	public bool activated;
	
	private DzbanekSave ordered;
	
	private Vector3 orginal_scale = new Vector3();
	private float scale = 0;
	public float Progress;
	public bool order_sent = false;
	[HideInInspector]
	public bool sending;

	/// <summary>
	/// Running sum of shape and paint scores. Every scoring call adds to it, and only the send
	/// methods reset it just before one scoring pass, so that pass totals 0 to 200.
	/// </summary>
	private float full_podobienstwo;
	/// <summary>
	/// Total captured at send time; OrderSent reads it to set the reply state.
	/// </summary>
	private float policzone_podobienstwo;

	private float delayed_mouse_down_timer;
	private bool delayed_mouse_down;

	public static OrderPreview instance = null;

	private MenuSelector collection_selector;
	private RaycastHit mousePoint = new RaycastHit();
	private bool bigPhoto;
	private bool PictureFrameVisible;
	public bool isGrabbed() {return grab;}

	private MenuState oldState = new MenuState();

	private Vector3 grab_point;

	private Vector3 grab_mouse_point;
	private bool grab;
	private bool grab_scale;
	/// <summary>
	/// Local position the frame eases toward; movePhotoFrame clamps it to the viewport every frame.
	/// </summary>
	private Vector3 target;
	/// <summary>
	/// Target frame size on a 0 to 1 scale; photo_scale_set follows it and maps it to between 1x
	/// and 2x.
	/// </summary>
	private float photo_scale;
	private float photo_scale_set;
	private float touch_delta;
	/// <summary>
	/// Pinch distance of the previous frame, in screen-normalized units.
	/// </summary>
	private float grab_touch_delta;
	/// <summary>
	/// Position and scale stored by MoveToCenter or OrderSent and restored by MoveToSaved.
	/// </summary>
	private Vector3 saved_pos;
	private float saved_scale;

	public Action onSendOrder;
	public Action onOrderSent;

	/// <summary>
	/// Original photo textures captured in Start, so UpdatePhoto can restore them before choosing a
	/// mail or quest image.
	/// </summary>
	private Texture org_photo_texture;
	private Texture org_photo_texture_alpha;

	void Awake()
	{
		if (instance != null)
			Debug.Log ("Error:  Already an instance of a manager.  Should only be one", this);
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		org_photo_texture = Photo.GetComponent<Renderer>().material.GetTexture("_MainTex");
		org_photo_texture_alpha = Photo.GetComponent<Renderer>().material.GetTexture("_AlphaTex");
		GUICamera = GameMenu.instance.GUICamera;
		scale = 1;
		activated = false;
		ProgressBarBox.SetActiveRecursively(false);
		sending = false;
		
		movePhotoFrame();
		target = PhotoFrame.transform.localPosition; 
	}
	
	// Update is called once per frame
	void Update () 
	{
		movePhotoFrame();
		 
		if (ordered != null && activated == true)
		{
			
			// In create state 2, scoring runs once: UpdatePaintPodobienstwo sets history_updated,
			// which stops this branch until the flag is cleared again.
			if (SaveGame.getCreateState() == 1 || (SaveGame.getCreateState() == 2 && !Picker.instance.getSave().history_updated))  
			{
					UpdateShapePodobienstwo();
					UpdatePaintPodobienstwo();	
			}
			
		}


		if (sending)
		{
			// Progress 0 gives an offset of 1 and Progress 1 gives 0, sliding the bar texture into
			// view.
			ProgressBar.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(1.0F-Progress,0));
		}

		if (Mathf.Abs(photo_scale_set-photo_scale)>Mathf.Epsilon)
		{
			// Closes 10% of the remaining gap each frame; SmoothStep maps 0 to 1x, 0.5 to 1.5x and
			// 1 to 2x.
			photo_scale_set = Mathf.Lerp(photo_scale_set,photo_scale,0.1F);
			PhotoFrame.transform.localScale = Vector3.one*Mathf.SmoothStep(1.0F,2.0F,photo_scale_set);
		}

	}

	public int getStartsNo()
	{
		int ret = 0;
		// Counts lit stars across both rows; SendOrder compares this count with 10.
		for (int i=0; i<GwiazdkiKsztaltu.Length; i++)
		{
			if (GwiazdkiKsztaltu[i].active == true) ret++;
		}
		
		for (int i=0; i<GwiazdkiZnaczkow.Length; i++)
		{
			if (GwiazdkiZnaczkow[i].active == true) ret++;
		}
		
		return ret;
	}
	
	private void UpdateShapeGwiazdki(int podobienstwo)
	{
		// While sending, the stars keep the state the send pass left them in.
		if (sending == true) return;

		// Indexes 0 to 4 directly, so the array must hold at least five stars.
		GwiazdkiKsztaltu[0].SetActiveRecursively(false);
		GwiazdkiKsztaltu[1].SetActiveRecursively(false);
		GwiazdkiKsztaltu[2].SetActiveRecursively(false);
		GwiazdkiKsztaltu[3].SetActiveRecursively(false);
		GwiazdkiKsztaltu[4].SetActiveRecursively(false);

		// Thresholds are cumulative: a score of 75 lights the first three stars.
		if (podobienstwo >= 50)
		{
			GwiazdkiKsztaltu[0].SetActiveRecursively(true);
		}

		if (podobienstwo >= 60)
		{
			GwiazdkiKsztaltu[1].SetActiveRecursively(true);
		}

		if (podobienstwo >= 70)
		{
			GwiazdkiKsztaltu[2].SetActiveRecursively(true);
		}

		if (podobienstwo >= 80)
		{
			GwiazdkiKsztaltu[3].SetActiveRecursively(true);
		}

		if (podobienstwo >= 90)
		{
			GwiazdkiKsztaltu[4].SetActiveRecursively(true);
		}
	}

	private void UpdatePaintGwiazdki(int podobienstwo)
	{
		if (sending == true) return;

		GwiazdkiZnaczkow[0].SetActiveRecursively(false);
		GwiazdkiZnaczkow[1].SetActiveRecursively(false);
		GwiazdkiZnaczkow[2].SetActiveRecursively(false);
		GwiazdkiZnaczkow[3].SetActiveRecursively(false);
		GwiazdkiZnaczkow[4].SetActiveRecursively(false);

		// Paint thresholds start lower than the shape ones: a score of 40 already lights one star.
		if (podobienstwo >= 35)
		{
			GwiazdkiZnaczkow[0].SetActiveRecursively(true);
		}

		if (podobienstwo >= 50)
		{
			GwiazdkiZnaczkow[1].SetActiveRecursively(true);
		}

		if (podobienstwo >= 65)
		{
			GwiazdkiZnaczkow[2].SetActiveRecursively(true);
		}

		if (podobienstwo >= 80)
		{
			GwiazdkiZnaczkow[3].SetActiveRecursively(true);
		}

		if (podobienstwo >= 90)
		{
			GwiazdkiZnaczkow[4].SetActiveRecursively(true);
		}
	}

	private int UpdateShapePodobienstwo()
	{
		if (ordered == null) return 0;

		float punktowe = 0;
		float yoffset = 1;
		
		yoffset = Mathf.Abs(ordered.height-Picker.instance.height_control) * 0.5f;

		// Walks ordered.Skale and reads PunktyKontrolne at the same index, so the player's control
		// points must be at least as many.
		for (int i=0; i!=ordered.Skale.Length; i++)
		{
			punktowe += Mathf.Abs(ordered.Skale[i].x-Picker.instance.PunktyKontrolne[i].localScale.x);
		}
		
		punktowe /= 4 * 2;
		
		// Example: a height difference of 0.2 gives 0.1, and summed scale differences of 0.8
		// divided by 8 give another 0.1. The error is then 0.2 and the score 80. The clamp keeps
		// the score between 0 and 100.
		punktowe = Mathf.Clamp01(punktowe + yoffset);

		int ss = (int)(100.0F-(punktowe*100.0F));
		DzbanekSave player_save = Picker.instance.getSave();
		// Outside the Gniecenie tool, a different ornament_id scores zero whatever the shape.
		if (Picker.instance.tool_mode != ToolMode.Gniecenie && player_save.ornament_id != ordered.ornament_id)
			ss = 0;
		full_podobienstwo += ss;
		UpdateShapeGwiazdki(ss);

		return ss;
	}

	private void UpdatePaintPodobienstwo()
	{
		if (ordered == null) return;

		float colors_ratio = 0;
		float colors_distance = 0;

		DzbanekSave player_dzban = Picker.instance.getSave();

												//pobieramy kolory z texturki
		Color[] player_colors = new Color[32];
		for (int x=0; x!=32; x++)
		{
			// Samples 32 colors from column 0 of the color texture, at every second row from 0 to
			// 62.
			player_colors[x] = Picker.instance.TeksturaKolorow.GetPixel(0,x*2);
		}

		for (int x=0; x!=32; x++)
		{
			int a = player_dzban.save_wzorkow[x].material_id;
			int b = ordered.save_wzorkow[x].material_id;
			// Empty slots (-1) are mapped to 200, so two empty slots still count as a match.
			if (a == -1) a = 200;
			if (b == -1) b = 200;

			if (a == b)
			{
				colors_ratio += (1.0F/32.0F);	
			}

			// RGBA distance per slot; the sum becomes an average similarity below.
			colors_distance+=Vector4.Distance (player_colors[x],ordered.save_farby[x]);
		}

		colors_distance = 1-(colors_distance/32.0F);


		// Both measures are rescaled by the ordered height h: subtract 1 - h, clamp, then divide
		// by h. With h = 0.8, a raw 0.9 becomes 0.7 / 0.8 = 0.875. A raw 1 stays 1, and anything
		// at or below 1 - h becomes 0.
		colors_ratio-=(1-ordered.height);
		colors_ratio = Mathf.Clamp01(colors_ratio);
		colors_ratio /= ordered.height;

		colors_distance-=(1-ordered.height);
		colors_distance = Mathf.Clamp01(colors_distance);
		colors_distance /= ordered.height;


		// Weighted blend: 69% slot matches and 31% color closeness.
		colors_ratio = colors_ratio*0.69F + colors_distance*0.31F;

		UpdatePaintGwiazdki(Mathf.CeilToInt(colors_ratio*100.0F));

		full_podobienstwo += colors_ratio*100.0F;

		player_dzban.history_updated = true;
	}

	public void UpdatePhoto()
	{
		QuestPicture.SetActive(false);		
		Photo.GetComponent<Renderer>().material.SetTexture("_MainTex", org_photo_texture);
		Photo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", org_photo_texture_alpha);

		// Without a QuestsClient, only the texture reset above happens, and ordered keeps its
		// previous value.
		if(QuestsClient.singleton)
		{
			if(QuestsClient.singleton.isQuestAccepted())
			{
				QuestPicture.SetActive(true);
				QuestPicture.GetComponent<Renderer>().material.SetTexture("_MainTex", QuestsClient.singleton.getQuestImage(false));
				// A quest order comes from the cached quest pot and takes priority over the mail.
				ordered = (DzbanekSave)SaveGame.GetObject("QuestCachedPot", typeof(DzbanekSave));
				UpdateShapePodobienstwo();
				UpdatePaintPodobienstwo();
			}
			else
			{
			    Email e = this.getCurrentOrder();
				if (e.isPhoto)
				{
					e.SaveIt();
					
					// Mail photos load from Resources under _emails, with the alpha texture at the
					// same name plus _a.
					Photo.GetComponent<Renderer>().material.SetTexture("_MainTex", (Texture2D)Resources.Load("_emails/" + e.PictureName));
					Photo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture2D)Resources.Load("_emails/" + e.PictureName + "_a"));
				
				ordered = (DzbanekSave)SaveGame.GetObject("mail_save",typeof(DzbanekSave));
				if (ordered == null)
					print ("mailowy dzbanek sie nie wczytal" );
				UpdateShapePodobienstwo();
				UpdatePaintPodobienstwo();
				}
			}
		}
	}

	Email getCurrentOrder()
	{
		// Side effect: keeps SaveGame.MaxMail within the mailbox range before reading the current
		// mail.
		SaveGame.MaxMail = Mathf.Clamp ( SaveGame.MaxMail, 0, Inventory.instance.mailbox.getMailsNo() - 1  );
		return Inventory.instance.mailbox.getCurrentMail();
	}

	public void ActivateOrder()
	{
		// Here activated can only become true, and the previous value stays when no rule applies.
		// An accepted quest overrides the mail check, and then a completed quest (2) or a mismatch
		// between MaxMail and ReadedMail forces false.
		if (getCurrentOrder().isPhoto && SaveGame.isMailReplied != 1)
		{
			activated = true;
		}
		if(QuestsClient.singleton)
		{
			if(QuestsClient.singleton.isQuestAccepted())
				activated = true;
			if(SaveGame.QuestActiveCompleted == 2)
				activated = false;
		}

		if(SaveGame.MaxMail != SaveGame.ReadedMail)
			activated = false;
	}
	
	public void HeightFix()
	{
		if (ordered == null) return;
		
		// This scoring call also adds to full_podobienstwo and refreshes the stars; only a shape
		// score of 90 or more snaps the player's height to the ordered one.
		if (UpdateShapePodobienstwo() >= 90)
		{
			Picker.instance.HeightFix(ordered.height);
		}
	}


	public void DeactivateOrder()
	{
		activated = false;
	}

	public void ActivateSendOrder()
	{
		if(getCurrentOrder().isPhoto)
		{
			// Stricter than ActivateOrder: the mail must be unreplied (0), or be a reply mail
			// after a failed attempt (-1).
			if (SaveGame.isMailReplied == 0 || ( SaveGame.isMailReplied == -1 && getCurrentOrder().isReply))
			{
				activated = true;
			}
		}
		if(QuestsClient.singleton)
		{
			if(QuestsClient.singleton.isQuestAccepted())
				activated = true;
			if(SaveGame.QuestActiveCompleted == 2)
				activated = false;
		}
		if(SaveGame.MaxMail != SaveGame.ReadedMail)
			activated = false;
	}

	public bool shouldBeActive()
	{
		// Same rules as ActivateSendOrder, and also false once an order has been sent, but it only
		// reports the result.
		bool ret = false;
		if(getCurrentOrder().isPhoto)
		{
			if (SaveGame.isMailReplied == 0 || ( SaveGame.isMailReplied == -1 && getCurrentOrder().isReply))
			{
				ret = true;
			}
		}
		if(QuestsClient.singleton)
		{
			if(QuestsClient.singleton.isQuestAccepted())
				ret = true;
			if(SaveGame.QuestActiveCompleted == 2)
				ret = false;
		}
		
		if(SaveGame.MaxMail != SaveGame.ReadedMail)
			ret = false;
		if(order_sent)
			ret = false;
		
		return ret;
	}

	public void UpdatePodobienswo()
	{

		UpdateShapePodobienstwo();
		UpdatePaintPodobienstwo();
	}

	public void SendQuestOrder()
	{
		if (onSendOrder != null) onSendOrder.Invoke();
		
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play("ProgressbarMail");
		
		ProgressBarBox.SetActiveRecursively(true);
		
		// Resetting and then scoring once makes the total shape plus paint; for example, 80 and 61
		// give 141, which passes 140.
		full_podobienstwo = 0;
		
		UpdateShapePodobienstwo();
		UpdatePaintPodobienstwo();
		
		policzone_podobienstwo = full_podobienstwo;

		if(policzone_podobienstwo > 140)
		{
			QuestsClient.singleton.GiveReward();
			SaveGame.QuestNewReply=1;
			SaveGame.QuestActiveCompleted = 2;
			// Random.Range with ints excludes the upper bound, giving 0 to 99999.
			SaveGame.QuestReplyLos = UnityEngine.Random.Range(0,100000);
		}
		else
		{
			SaveGame.QuestActiveCompleted=1;
			SaveGame.QuestNewReply=1;
			SaveGame.QuestReplyLos = UnityEngine.Random.Range(0,100000);
		}
		
		// Deletes the sent pot. The selector calls below need SetCollectionSelector to have been
		// called whenever pots remain.
		SaveGame.instance.DeleteDzbanek(Inventory.instance.getCollectionItem().saveID);
		
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{
			collection_selector.getSelection().DeleteItem();
		}
		
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{			
			
			collection_selector.manualSelectCollectionItem(SaveGame.instance.getLastCollectionID());
			
			SaveGame.instance.SheduleLoadCollectionDzban(SaveGame.instance.getLastCollectionID());
			
			PotterWheel.instance.PodmienDzbanekKolekcja();
		}

		// Set last, so the scoring above could still update the stars; from here the stars freeze
		// and movePhotoFrame pulls the frame to the lower middle.
		sending = true;
	}
	
	public void SendOrder()
	{
		if(QuestsClient.singleton && QuestsClient.singleton.isQuestAccepted())
		{
			SendQuestOrder();
			return;
		}
		
		if (onSendOrder != null) onSendOrder.Invoke();
		
		GetComponent<Animation>().Stop();
		GetComponent<Animation>().Play("ProgressbarMail");
		
		ProgressBarBox.SetActiveRecursively(true);
		
		full_podobienstwo = 0;
		
		UpdateShapePodobienstwo();
		UpdatePaintPodobienstwo();
		
		policzone_podobienstwo = full_podobienstwo;
		
		SaveGame.ReplyEmail = 1;
		// Reset to 0 here; OrderSent later sets 1 or -1 from the captured total.
		SaveGame.isMailReplied = 0;
		
		SaveGame.SentDzbaneksNo++;
		
		if (policzone_podobienstwo > 140)
		{ 
			SaveGame.changeKapucha(getCurrentOrder().KasaZaZamowienie);
		}
		
		SaveGame.instance.DeleteDzbanek(Inventory.instance.getCollectionItem().saveID);
		
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{
			collection_selector.getSelection().DeleteItem();
		}
		
		if (SaveGame.instance.getSavedDzbaneksNo() > 0)
		{			
			
			collection_selector.manualSelectCollectionItem(SaveGame.instance.getLastCollectionID());
			
			SaveGame.instance.SheduleLoadCollectionDzban(SaveGame.instance.getLastCollectionID());
			
			PotterWheel.instance.PodmienDzbanekKolekcja();
		}
		sending = true;
		
		// Ten lit stars means every star in both rows when each row holds five.
		if (getStartsNo() == 10 && GameCenterObject.instance)
		{
			GameCenterObject.instance.SubmitAchievement("LCP_H01");
		}
	}

	public void OrderSent()
	{   
		order_sent = true;
		sending = false;
		ProgressBarBox.SetActiveRecursively(false);
		
		if (SaveGame.instance.getSavedDzbaneksNo() == 0)
		{
			// With no pots left, the game returns to the main menu.
			GameMenu.instance.SwithTo(GameMenu.instance.MainMenuPage, Themes.Gniecenie,true);
		}

		if (policzone_podobienstwo > 140)
		{
			SaveGame.isMailReplied = 1;
		}else
		{
			SaveGame.isMailReplied = -1;
		}
		
		if (onOrderSent != null) onOrderSent.Invoke();

		DeactivateOrder();

		// Parks both the saved and target position at the left middle with scale 0, so a later
		// MoveToSaved returns here, not to the pre-send spot.
		saved_pos = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(0.1F,0.5F,0)));
		saved_scale = 0.0F;
		target = saved_pos;
		photo_scale = saved_scale;


	}
	
	public void SetCollectionSelector(MenuSelector selector)
	{
		collection_selector = selector;
	}

	void movePhotoFrame()
	{
		if (activated)
		{
			//dosuniecie obrazka diety
			if (Input.GetMouseButtonDown(0))
			{
				// A drag cannot start during a two-finger pinch.
				if (!grab_scale)
				{
					if (Slider.GetComponent<Collider>().Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out mousePoint, 100.0F))
					{
						grab = true;
						grab_point = PhotoFrame.transform.localPosition;grab_point.z = 0;
						grab_mouse_point = GUICamera.ScreenToWorldPoint(Input.mousePosition);
						// Returns before clamping and easing, so the frame does not move on the
						// frame a drag starts.
						return;
					}
				}
			}
			
			if (Input.GetMouseButton(0))
			{
				if (grab == true && !Input.GetMouseButtonDown(1))
				{
					Vector3 mouse_point_move = GUICamera.ScreenToWorldPoint(Input.mousePosition);
					// The frame keeps its offset from the pointer by adding the pointer's world
					// movement since the grab to where the frame was.
					target = grab_point + (mouse_point_move-grab_mouse_point);
				}
			}

			// In the editor, a mouse release ends a drag or pinch; on devices, only lifting every
			// finger does.
			if (Application.isEditor)
			{
				if (Input.GetMouseButtonUp(0))
				{
					if (grab == true || grab_scale == true)
					{
						grab = false;
						grab_scale = false;
					}
				}
			}
			else if (grab == true || grab_scale == true)
			{
				if (Input.touchCount == 0)
				{
					grab = false;
					grab_scale = false;
				}
			}
			#region Skalowanie diety palcami
			if (Input.touchCount == 2)
			{
				if (Slider.GetComponent<Collider>().Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out mousePoint, 100.0F))
				{
					Vector3 touch0 = Input.GetTouch(0).position;
					Vector3 touch1 = Input.GetTouch(1).position;
					// Dividing by screen size makes the pinch distance independent of resolution.
					touch0.x /= ScreenManager.Width;
					touch0.y /= ScreenManager.Height;
					touch1.x /= ScreenManager.Width;
					touch1.y /= ScreenManager.Height;
					if (!grab_scale)
					{
						grab_touch_delta = Vector3.Distance(touch0, touch1);
						grab_scale = true;
						grab = false;
					}
					
					float now_touch = Vector3.Distance(touch0, touch1);
					// Example: fingers moving apart by 0.1 of the screen raise photo_scale by
					// 0.35.
					photo_scale += (now_touch - grab_touch_delta)*3.50F; 
					photo_scale = Mathf.Clamp01(photo_scale);
					
					grab_touch_delta = now_touch;
				}
			}

			#endregion
		}
		float backgroundYratio = 1.0F;
		// In these menu states the frame's upper bound drops to 80% or 70% of the viewport height.
		switch (GameMenu.instance.next_menu_state) {
		case MenuState.Collection: backgroundYratio = 0.8F; break;
		case MenuState.ItemsSelector: backgroundYratio = 0.8F; break;
		case MenuState.Painting: backgroundYratio = 0.8F; break;
		case MenuState.Shop: backgroundYratio = 0.7F; break;
		default: break;
		}
		Vector3 minViewPort = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(0.0F,0.0F,0)));
		// The left bound extends 0.1 units past the viewport edge.
		minViewPort.x -= 0.1F;
		Vector3 maxViewPort = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(1.0F,backgroundYratio,0)));
		target.x = Mathf.Clamp(target.x,minViewPort.x,maxViewPort.x);
		target.y = Mathf.Clamp(target.y,minViewPort.y,maxViewPort.y);

		if (sending)
		{
			Vector3 d_target = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(0.5F,0.3F,0)));
			d_target.z = 0;
			target = d_target;
			// While sending, the frame glides to the lower middle at half size; if it is also
			// activated, the lerp below runs in the same frame.
			PhotoFrame.transform.localPosition = Vector3.Lerp(PhotoFrame.transform.localPosition,target,0.07F);
			photo_scale = 0.5F;
		}
		if (activated) 
		{
			if (grab)
			{
				// A dragged frame follows closely at 80% per frame; otherwise it glides at 7% per
				// frame.
				PhotoFrame.transform.localPosition = Vector3.Lerp(PhotoFrame.transform.localPosition,target,0.8F);
			}else
			{
				PhotoFrame.transform.localPosition = Vector3.Lerp(PhotoFrame.transform.localPosition,target,0.07F);                
			}
			
		}else
		{
			// A deactivated frame slides off past the left edge of the viewport.
			Vector3 hide_target = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(-0.5F,0.5F,0)));
			hide_target.z = 0;
			PhotoFrame.transform.localPosition = Vector3.Lerp(PhotoFrame.transform.localPosition,hide_target,0.07F);
		}
		
	}

	public void MoveToCenter()
	{
		// Call this before MoveToSaved; it stores the position and scale to return to.
		saved_pos = PhotoFrame.transform.localPosition;
		saved_scale = photo_scale;

		Vector3 d_target = transform.InverseTransformPoint(GUICamera.ViewportToWorldPoint(new Vector3(0.25F,0.4F,0)));
		d_target.z = 0;
		target = d_target;
		// Scale 1 shows the photo at twice its normal size.
		photo_scale = 1.0F;

		GameMenu.instance.CameraControl.Wylot();
	}

	public void MoveToSaved()
	{
		target = saved_pos;
		photo_scale = saved_scale;

		GameMenu.instance.CameraControl.Wlot();
	}
}
