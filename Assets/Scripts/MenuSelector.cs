/*
 * Horizontally scrolling strip of MenuSelectorItem buttons parented under ItemsFolder, used for
 * pens, shop categories and items, material categories and saved collection items. LateUpdate
 * eases selector_x toward selector_x_target and positions the folder. Once activated, it also
 * turns mouse drags into scrolling with inertia and mouse taps into selections dispatched by each
 * item's ButtonMode. The Add methods instantiate ItemPrefab and give each item an ID equal to its
 * index, and ClearSelector destroys them along with the collection textures. The slide sequence
 * runs onWlotStart (slide in, easing frozen 0.5 s), then onWlotEnd (input on), then onWylot
 * (remember the offset, slide out).
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSelector : MonoBehaviour {
	public GameObject ItemsFolder;
	public GameObject ItemPrefab;
	/// <summary>
	/// Per-item width; count times this gives the content width used to clamp scrolling.
	/// </summary>
	public float itemWidth = 0.7f;
	private float panelWidth;
	private float totalItemsWidth;
	public float selector_x;
	/// <summary>
	/// LateUpdate moves selector_x 15% of the way toward this each frame; dragging and clamping
	/// change only the target.
	/// </summary>
	public float selector_x_target;
	private float orginal_x;	
	private float orginal_z;
	private Vector3 selector_position;
	public List<GameObject> itemsy_selectora;	
	private bool grabbed;
	private bool activated;
	private Vector3 grab_point;
	private Vector3 grab_start_point;
	
	/// <summary>
	/// The one highlighted item; selecting another unselects it first in most paths.
	/// </summary>
	private MenuSelectorItem prev_selection; // poprzedni wybór
	
	//collection memory
	public bool PamietajSelekcje;
	/// <summary>
	/// Becomes the scroll target on the next onWlotStart; set by SelectCollectionItem and onWylot.
	/// </summary>
	public float selected_memory_pos;
	
	/// <summary>
	/// Collection textures loaded by AddCollectionItem; this class destroys them in ClearSelector.
	/// </summary>
	private List<Texture2D> textury_do_wywalenia; // kolekcja textur dzbanków do sprzątania
	
	/// <summary>
	/// Freezes easing while the slide-in delay from onWlotStart runs.
	/// </summary>
	private bool delay_block;
	
	private float velocity;
	private float ScreenWidth;
	
	public Transform LeftBorder;
	public Transform RightBorder;
	
	void Awake()
	{
		selector_position = Vector3.zero;
	}
	
	void Start ()
	{
		panelWidth = 0;

		textury_do_wywalenia = new List<Texture2D>();
		itemsy_selectora = new List<GameObject>();
		
		selector_position = Vector3.zero;

		orginal_x = ItemsFolder.transform.localPosition.x;	
		orginal_z = ItemsFolder.transform.localPosition.z;		
		grabbed = false;
		
		prev_selection = null;
		
		activated=false;
		selected_memory_pos = 0;
	}
	
	void LateUpdate ()
	{
		totalItemsWidth = 10;
		
		// Without both borders, panelWidth keeps its last value (0 after Start).
		if(RightBorder != null && LeftBorder != null)
			panelWidth = RightBorder.transform.position.x - LeftBorder.transform.position.x;

		float dx = 0.15f;
		// The per-frame Lerp is frame-rate dependent; from 0 toward 10 it gives 1.5, then 2.775,
		// and so on.
		if(!delay_block) selector_x = Mathf.Lerp(selector_x, selector_x_target, dx);
		
		// Example: orginal_x 0, panelWidth 6, itemWidth 0.7, selector_x 0 gives x = -3 + 0.35 =
		// -2.65.
		selector_position.x  = orginal_x + selector_x - (panelWidth/2f) + itemWidth/2f;
		selector_position.z = orginal_z;
		
		ItemsFolder.transform.localPosition = selector_position;
		
		
		
		// Positioning still runs while inactive; only input is ignored until onWlotEnd or
		// Reactivate.
		if(!activated) return;
		
		Camera cam = GameMenu.instance.GUICamera;		
		RaycastHit hit;
		//mysz
		if(Input.GetMouseButtonDown(0)) // press
		{
			// A press counts only when it hits this object's collider; grab_start_point is kept to
			// tell taps from drags.
			if(GetComponent<Collider>().Raycast(cam.ScreenPointToRay (Input.mousePosition),out hit,Mathf.Infinity))
			{
				grabbed = true;
				grab_point = hit.point;
				grab_start_point = hit.point;
			}
		}
		
		if(Input.GetMouseButtonUp(0)) //release
		{
			grabbed = false;
			
			// najpierw wykrywaj kliknięcie w farfla selektora
			if(GetComponent<Collider>().Raycast(cam.ScreenPointToRay (Input.mousePosition),out hit,Mathf.Infinity))
			{	
				// sprawdz czy to raczej hit a nie kliknięcie
				if(Vector3.Distance(grab_start_point, hit.point) < 0.1f)
				{			
					// The second ray uses layer mask 2048, layer 11 only, to find the item under
					// the pointer.
					if(Physics.Raycast(cam.ScreenPointToRay (Input.mousePosition),out hit,Mathf.Infinity, 2048))
					{					
						MenuSelectorItem menu_item = (MenuSelectorItem)hit.transform.gameObject.GetComponent (typeof(MenuSelectorItem));
							
						// SelectPen reselects and notifies Picker even on the current item; the
						// shop modes act only on a change or, for items, when affordable.
						if(menu_item.ButtonMode == SelectorButtonMode.SelectPen)
						{							
							if(prev_selection)
							{
								prev_selection.Unselect();
							}
	
							menu_item.Select();
							prev_selection = menu_item;
							Picker.instance.onSelectorButton(menu_item.getZnaczek());
						}
						
						if(menu_item.ButtonMode == SelectorButtonMode.SelectShopCategory)
						{
							if(prev_selection != menu_item)
							{
								if(prev_selection)
								{
									prev_selection.Unselect();
								}
								menu_item.Select();
								prev_selection = menu_item;
								Inventory.instance.SelectCategory(menu_item);
							}
						}
						
						if(menu_item.ButtonMode == SelectorButtonMode.SelectShopItem)
						{
							if(menu_item.getZnaczek().Cena <= SaveGame.getKapucha())
							{							
								if(prev_selection)
								{
									prev_selection.Unselect();
								}							
								menu_item.Select();								
								prev_selection = menu_item;								
								Inventory.instance.SetItemToBuy(menu_item);
							}
						}
						
						if(menu_item.ButtonMode == SelectorButtonMode.CollectionItem)
						{
							if(menu_item != getSelection())
							{																
								SelectCollectionItem(menu_item);
								PotterWheel.instance.PodmienDzbanekKolekcja();
								
								SaveGame.instance.SheduleLoadCollectionDzban(menu_item.saveID);
								SaveGame.setLastEditedSaveID(menu_item.saveID);// kolekcja
								// Input stays off for 1 s while the collection jug loads;
								// Reactivate turns it back on.
								activated = false;
								Invoke("Reactivate", 1f);
							}
						}					
						
						if(menu_item.ButtonMode == SelectorButtonMode.SelectMaterialCategory)
						{
							// Runs on every tap in this mode, even when the selection does not
							// change.
							Resources.UnloadUnusedAssets();
	
							if(menu_item != getSelection())
							{
								if(prev_selection)
								{
									prev_selection.Unselect();
								}
		
								menu_item.Select();
								prev_selection = menu_item;
	
								// A Dummy category still highlights but keeps the saved brush
								// category and the wzorki list unchanged.
								if(menu_item.Category != ShopCategory.Dummy)
								{
									SaveGame.SelectedBrushCategory = (int)menu_item.Category;
									Inventory.instance.FillWzorkiSelector();
								}
							}
						}
					}
				}
			}
		}
		
		// Bounds apply only while the button is up, so a drag can overshoot and then spring back.
		if(!Input.GetMouseButton(0))
		{
			OgraniczSlidera();
		}
	
		if(Input.GetMouseButton(0) && grabbed)
		{		
			if(GetComponent<Collider>().Raycast (cam.ScreenPointToRay (Input.mousePosition), out hit, Mathf.Infinity))
			{
				// Velocity is this frame's drag distance per second; it feeds the inertia in
				// OgraniczSlidera after release.
				velocity = (hit.point.x - grab_point.x)/Time.deltaTime;
				selector_x_target += (hit.point.x - grab_point.x);
				grab_point = hit.point;
			}		
		}
	}
	
	/// <summary>
	/// Clamps the target to the range [panelWidth - totalItemsWidth, 0] by easing 10% per frame,
	/// and otherwise coasts with velocity decaying ×0.9 per frame. Example: 10 items × 0.7 = 7 wide
	/// in a 5-wide panel allows targets from -2 to 0, so a target of -3 moves to -2.9.
	/// </summary>
	void OgraniczSlidera()
	{
		if(itemsy_selectora.Count > 0)
		{
			totalItemsWidth = itemsy_selectora.Count*itemWidth;
			
			// When the content fits, the strip is always pulled back to 0.
			if(totalItemsWidth <= ScreenWidth)
			{
				velocity = 0;
				selector_x_target = Mathf.Lerp(selector_x_target, 0, 0.1f);
				
			}
			else if(selector_x_target >= 0)
			{
				velocity = 0;
				selector_x_target = Mathf.Lerp(selector_x_target, 0, 0.1f);
			}
			else if(selector_x_target + totalItemsWidth < panelWidth)
			{
				velocity = 0;
				selector_x_target = Mathf.Lerp(selector_x_target, panelWidth - totalItemsWidth, 0.1f);
			}
			else 
			{
				if(!grabbed)
				{
					selector_x_target += velocity*Time.deltaTime;
					velocity *= 0.9f;
				}
			}
		}
	}
	
	void Reactivate()
	{
		activated = true;
	}
	
	/// <summary>
	/// Renumbers unsold items 0, 1, 2… in list order, skipping sold items and objects without the
	/// component.
	/// </summary>
	public void ReDoIds()
	{
		int new_id = 0;
		for(int i= 0;i!=itemsy_selectora.Count;i++)
		{
			MenuSelectorItem s_item = itemsy_selectora[i].GetComponent<MenuSelectorItem>();
			if(s_item)
			{
				if(!s_item.isSold())
				{
					s_item.setSelectorID(new_id,false);
					new_id++;
				}
			}
		}
	}
	
	/// <summary>
	/// Picker is notified first. Item objects are destroyed at frame end, but collection textures
	/// are destroyed immediately.
	/// </summary>
	public void ClearSelector() // usuń wszystko plus tekstury!!!!
	{ 
		Picker.instance.onSelectorButton(null); //turn off button
		
		for(int i= 0;i!=itemsy_selectora.Count;i++)
		{
			GameObject temp = itemsy_selectora[i];
			Destroy(temp);
		}
		
		itemsy_selectora.Clear();
		
		for(int j= 0;j!=textury_do_wywalenia.Count;j++)
		{
			Texture2D temp = textury_do_wywalenia[j];
			DestroyImmediate(temp);
		}
		
		textury_do_wywalenia.Clear();
		
		Picker.instance.ClearMemory();
	}
	
	public void AddSelectorItem(Materialy item)
	{
		GameObject nowy = GameObject.Instantiate(ItemPrefab) as GameObject;
		nowy.transform.parent = ItemsFolder.transform;
		nowy.transform.localPosition = new Vector3(0,0,0);
		
		MenuSelectorItem menu_item = (MenuSelectorItem)nowy.GetComponent (typeof(MenuSelectorItem));
		
		menu_item.setMaterial(item);
		menu_item.setSelector(this);
		// The ID is the count before adding, so IDs follow insertion order from 0.
		menu_item.setSelectorID(itemsy_selectora.Count, true);
		
		itemsy_selectora.Add(nowy);
		
		nowy.GetComponent<Renderer>().material.SetTexture("_MainTex",(Texture2D)Resources.Load("_brushes/"+item.IkonaSklepowaName));
	}
	
	public void AddShopSelectorItem(Materialy item)
	{
		GameObject nowy = GameObject.Instantiate(ItemPrefab) as GameObject;
		nowy.transform.parent = ItemsFolder.transform;
		nowy.transform.localPosition = new Vector3(0,0,0);
		
		MenuSelectorItem menu_item = (MenuSelectorItem)nowy.GetComponent (typeof(MenuSelectorItem));
		
		menu_item.setMaterial(item);
		menu_item.setCena(item.Cena);
		menu_item.setSelector(this);
		menu_item.setSelectorID(itemsy_selectora.Count, true);
		
		nowy.GetComponent<Renderer>().material.SetTexture("_MainTex",(Texture2D)Resources.Load("_brushes/"+item.IkonaSklepowaName));
		
		itemsy_selectora.Add(nowy);
	}
	
	public void AddSelectorCategory(ShopCategory category, string name)
	{
		GameObject nowy = GameObject.Instantiate(ItemPrefab) as GameObject;
		nowy.transform.parent = ItemsFolder.transform;
		nowy.transform.localPosition = new Vector3(0,0,0);
		
		MenuSelectorItem menu_item = (MenuSelectorItem)nowy.GetComponent (typeof(MenuSelectorItem));		
		menu_item.Category = category;		
									
		// The name parameter is replaced with its localized string before being shown.
		name = TextManager.GetStringByID(name);
		TextSettings textS = (TextSettings)menu_item.Podpis.GetComponent (typeof(TextSettings));
    	textS.UpdateLanguage();
		
		menu_item.setName(name);
		
		
		menu_item.setSelector(this);
		menu_item.setSelectorID(itemsy_selectora.Count, true);
		
		// Restores the highlight on the category saved in SelectedBrushCategory without firing the
		// tap logic.
		if((int)menu_item.Category == SaveGame.SelectedBrushCategory)
		{
			prev_selection = menu_item;
			menu_item.Select();
		}
		else
		{
			menu_item.Unselect();
		}
		
		itemsy_selectora.Add(nowy);
	}
	
	public void AddShopSelectorCategory(Texture2D tekstura, ShopCategory category, string name)
	{
		GameObject nowy = GameObject.Instantiate(ItemPrefab) as GameObject;
		nowy.transform.parent = ItemsFolder.transform;
		nowy.transform.localPosition = new Vector3(0,0,0);
		
		MenuSelectorItem menu_item = (MenuSelectorItem)nowy.GetComponent (typeof(MenuSelectorItem));		
		menu_item.Category = category;		
									
		name = TextManager.GetStringByID(name);
		TextSettings textS = (TextSettings)menu_item.Podpis.GetComponent (typeof(TextSettings));
    	textS.UpdateLanguage();
		
		menu_item.setName(name);
		
		
		menu_item.setSelector(this);
		menu_item.setSelectorID(itemsy_selectora.Count, true);
		
		nowy.GetComponent<Renderer>().material.SetTexture("_MainTex",tekstura);
		
		itemsy_selectora.Add(nowy);
	}
	
	public void AddCollectionItem(int id)
	{
		GameObject nowy = GameObject.Instantiate(ItemPrefab) as GameObject;
		nowy.transform.parent = ItemsFolder.transform;
		nowy.transform.localPosition = new Vector3(0,0,0);
		
		MenuSelectorItem menu_item = (MenuSelectorItem)nowy.GetComponent (typeof(MenuSelectorItem));
		
		menu_item.saveID = id;
		menu_item.setSelector(this);
		menu_item.setSelectorID(itemsy_selectora.Count, true);
		
		menu_item.ButtonMode = SelectorButtonMode.CollectionItem;
		
		itemsy_selectora.Add(nowy);		
		
		// The texture is loaded from the external PNG "Dzban"+id and recorded so ClearSelector can
		// free it.
		Texture2D texture = SaveGame.GetExternalPNG("Dzban"+id.ToString());
		nowy.GetComponent<Renderer>().material.SetTexture("_MainTex",texture);
		textury_do_wywalenia.Add(texture);	
	}
	
	/// <summary>
	/// Selects the item with a matching saveID, or falls back to the first item when none matches.
	/// </summary>
	public void manualSelectCollectionItem(int id)
	{
		MenuSelectorItem first_item = null;
		
		for(int i= 0;i!=itemsy_selectora.Count;i++)
		{
			GameObject temp = itemsy_selectora[i];
			MenuSelectorItem menu_item = (MenuSelectorItem)temp.GetComponent (typeof(MenuSelectorItem));
			
			if(i==0) first_item = menu_item;
			
			if(menu_item.saveID == id)
			{
				SelectCollectionItem(menu_item);
				return;
			}
		}

		SelectCollectionItem(first_item);
	}
	
	public void SelectCollectionItem(MenuSelectorItem menu_item)
	{
		if(prev_selection)
		{
			prev_selection.Unselect();
		}

		menu_item.Select();
		prev_selection = menu_item;
		
		// The item's x is negated so that restoring it as the target scrolls this item to the
		// strip's start; an item at 2.1 gives -2.1.
		selected_memory_pos = -menu_item.transform.localPosition.x; //zapamiętaj lewy slider pamięć :)

		Inventory.instance.SetCollectionItem(menu_item); // powiedz dzbanowi co ma robić, lub przynajmniej kos co się ma zmienić ;)		
	}
	
	/// <summary>
	/// Selects every item whose material id matches; the last match becomes prev_selection.
	/// </summary>
	public void ManualItemSelect(int material_id)
	{
		for(int i= 0;i!=itemsy_selectora.Count;i++)
		{
			GameObject temp = itemsy_selectora[i];
			MenuSelectorItem menu_item = (MenuSelectorItem)temp.GetComponent (typeof(MenuSelectorItem));
			
			if(menu_item.material.id == material_id)
			{
				menu_item.Select();
				prev_selection = menu_item;
			}
		}
	}
	
	/// <summary>
	/// Removes only the first matching entry and leaves the GameObject alive.
	/// </summary>
	public void RemoveMe(MenuSelectorItem item)
	{
		for(int i= 0;i!=itemsy_selectora.Count;i++)
		{
			if(item.gameObject == itemsy_selectora[i])
			{
				itemsy_selectora.RemoveAt(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns true for an empty list, and otherwise only when every item reports sold.
	/// </summary>
	public bool isLastItem()
	{
		bool all_sold = true;
		
		//ile itemów zostało jeżeli 2 to znaczy że 1 jest niesprzedany, reszta jest zawsze sprzedana
		if(itemsy_selectora.Count > 0)
		{
			for(int i= 0;i!=itemsy_selectora.Count;i++)
			{
				MenuSelectorItem s_item = itemsy_selectora[i].GetComponent<MenuSelectorItem>();
				
				if(!s_item.isSold())
				{
					all_sold = false;
					break;
				}
			}
		}
		
		return all_sold;
	}
	
	public MenuSelectorItem getSelection()
	{	
		return prev_selection;
	}
	/// <summary>
	/// Reads prev_selection directly, so a selection must already exist.
	/// </summary>
	public int getSelectionID()
	{	
		return prev_selection.saveID;
	}
	void onWylotEnd()
	{
		ClearSelector();
	}
	/// <summary>
	/// Jumps the strip 50 units right and freezes easing for 0.5 s, then eases it to the remembered
	/// position.
	/// </summary>
	public void onWlotStart()
	{
		/// sliding in
		selector_x = 50;
		delay_block = true;
		selector_x_target = selected_memory_pos;

		// Places the folder for this call without the panel and item offsets; the next LateUpdate
		// applies the full formula.
		selector_position.x  = orginal_x + selector_x;
		ItemsFolder.transform.localPosition = selector_position;
	
		Invoke("UnlockSlider",0.5f);
	}
	
	private void UnlockSlider()
	{
		delay_block = false;
	}
	
	public void onWlotEnd()
	{
		activated = true;
	}
	
	void onWylot()
	{
		// Remembers the current offset, then eases the strip off to the right at 15 with input
		// disabled.
		selected_memory_pos = selector_x;

		selector_x_target = 15; // foczek, fukanie w prawo
		activated=false;
	}
}
