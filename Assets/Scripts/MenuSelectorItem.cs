/*
 * Drives one purchasable entry in a MenuSelector row. It fades its renderer's "_Color" alpha
 * toward dimmed or full, depending on whether the cached currency total covers the material's
 * price. It also animates a "_Blend" highlight in and out on Select and Unselect, and eases its
 * local x toward its slot index times the selector's itemWidth. The total is read from SaveGame at
 * Start and then kept current through the onKapuchaChanged subscription, which is held only while
 * the item is enabled. Sold or DeleteItem flag the item, detach it from its selector and ask the
 * selector to renumber, after which Update shrinks and fades the item and destroys it.
 */
using UnityEngine;

public class MenuSelectorItem : MonoBehaviour {
	
	public Materialy material;
	public ShopCategory Category
	{
		get { return category; }
		set { category = value; }
	}
    public int saveID
    {
        get { return save_id; }
        set { save_id = value; }
    }

    public SelectorButtonMode ButtonMode;
    public TextMesh Podpis;
    public Color SelectColor;
    public Color FocusColor;
    public Color DeselectColor;

    private ShopCategory category;
    private int save_id;
    private string orginal_podpis;
	private bool sold;
    private bool selected;
    private bool unselected;
    private float focus_value_target;
    private float focus_value;
    private Vector3 orginal_scale;
    private float selection_blend;
    private float disabled_blend;
	
	private int selector_id;
	private MenuSelector my_selector;
	private int local_kapucha;
    private Color org_podpis_color;

    [HideInInspector]
    public bool permanent_disabled;
	
	void Awake () {
	// The label's starting text is kept as the format string that setCena later fills with a
	// price.
	if(Podpis) orginal_podpis = Podpis.text;
	sold = false;
        orginal_scale = transform.localScale;
        if (Podpis != null)
        {
            org_podpis_color = Podpis.GetComponent<Renderer>().material.color;
        }

        material = null;
        selection_blend = 0.0f;
        // disabled_blend starts at 1, so an item that becomes unaffordable fades down from full
        // opacity rather than popping dim.
        disabled_blend = 1.0f;
	}
	// Use this for initialization
	void Start () {
		local_kapucha =  SaveGame.getKapucha();
	}

	void OnEnable()
	{
        SaveGame.onKapuchaChanged += onKapuchaChanged;
	}

    void OnDisable()
    {
        SaveGame.onKapuchaChanged -= onKapuchaChanged;
    }

	// Update is called once per frame
	void Update () 
	{
        if (material != null && sold == false)
        {

            // Dimmed when unbought and dearer than the cached total, or when permanently disabled.
            // disabled_blend moves 20% of the way to 0.2 each frame (1.0, 0.84, 0.712…), but the
            // alpha written is the value from before this frame's step.
            if (((material.Cena > local_kapucha) && (material.Kupiony == false)) || permanent_disabled == true)
            {
                Color col2 = Color.white;
                col2.a = disabled_blend;
                disabled_blend = Mathf.Lerp(disabled_blend, 0.2f, 0.2f);
                GetComponent<Renderer>().material.SetColor("_Color", col2);
            }

            // Affordable, enabled items raise the shader's current alpha 20% toward 1 each frame.
            // A bought item that costs more than the total matches neither branch, so its alpha is
            // left as it is.
            if ((material.Cena <= local_kapucha) && permanent_disabled == false)
            {
                Color col2 = Color.white;
                col2.a = GetComponent<Renderer>().material.GetColor("_Color").a;
                col2.a = Mathf.Lerp(col2.a, 1.0f, 0.2f);
                GetComponent<Renderer>().material.SetColor("_Color", col2);
            }
        }
	
		if(sold == true)
		{
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 0.1f);
			Color col = Color.white;
			col.a = GetComponent<Renderer>().material.GetColor("_Color").a;
			col.a = Mathf.Lerp(col.a, 0.0f, 0.1f);
			GetComponent<Renderer>().material.SetColor("_Color", col);
			GetComponent<Renderer>().material.SetColor("_Blend", col);
			if(Podpis != null)
			{
				col = Podpis.GetComponent<Renderer>().material.color;
				col.a = Mathf.Lerp(col.a, 0.0f, 0.3f);
				Podpis.GetComponent<Renderer>().material.SetColor("_Color", col);
			}
			
			// Scale loses 10% per frame, so from 1.0 it passes 0.01 after about 44 frames (0.9^44
			// ≈ 0.0097) and the GameObject is destroyed.
			if(transform.localScale.x <= 0.01f)
			{
				Object.Destroy(gameObject);
			}
		}
        

        // selected and unselected are one-shot animation flags; each clears itself once
        // selection_blend reaches its end value.
        if (selected == true)
        {
            Color col = Color.white;
            col.a = selection_blend;

            selection_blend = Mathf.Lerp(selection_blend, 1.0f, 0.1f);
            GetComponent<Renderer>().material.SetColor("_Blend", col);

            if (selection_blend >= 0.99f)
                selected = false;

        }

        if (unselected == true)
        {
            Color col = Color.white;
            col.a = selection_blend;

            selection_blend = Mathf.Lerp(selection_blend, 0.0f, 0.1f);
            GetComponent<Renderer>().material.SetColor("_Blend", col);

            if (selection_blend <= 0.0f)
                unselected = false;
        }



      {
          // my_selector must be set through setSelector before the first Update, because itemWidth
          // is read here without a check. E.g. id 3 with width 2 targets x = 6, approached 5% per
          // frame and left alone once within 0.01.
          float x = selector_id * my_selector.itemWidth;
          if (Mathf.Abs(transform.localPosition.x - x) > 0.01f)
          {
              Vector3 t = transform.localPosition;
              t.x = x;

              transform.localPosition = Vector3.Lerp(transform.localPosition, t, 0.05f);
          }
      }
	}

    void onKapuchaChanged(int new_kapucha)
    {
        local_kapucha = new_kapucha;
    }
	
	public void Sold ()
	{
		// Records the purchase under "ItemKupiony" plus the material id in PlayerPrefs and charges
		// the price through SaveGame.
		PlayerPrefs.SetInt("ItemKupiony" + material.id,1);
		SaveGame.changeKapucha(-material.Cena);
		sold = true;
        selected = false;
        unselected = false;
       
		// The item is removed from the selector before it renumbers, so the remaining items get
		// new ids without a gap.
		if(my_selector)
		{
			my_selector.RemoveMe(this);
			my_selector.ReDoIds();
		}
	}
    /// <summary>
    /// Same exit animation and detachment as Sold, without the PlayerPrefs write or the price
    /// charge.
    /// </summary>
    public void DeleteItem()
    {
        sold = true;
        selected = false;
        unselected = false;
        if (my_selector)
        {
            my_selector.RemoveMe(this);
            my_selector.ReDoIds();
        }
    }
	
	public void setName(string name)
	{
		Podpis.text = name;
	}
	
	public void setCena(int cena)
	{
		// Requires Awake to have stored the label text; its format placeholders take the price.
		Podpis.text = string.Format(orginal_podpis,cena);
	}
	
	public void setMaterial(Materialy new_material)
	{
		material = new_material;

        // Dims at once instead of fading. local_kapucha is only filled in Start, so a call made
        // before Start compares against 0.
        if ((material.Cena > local_kapucha) && (material.Kupiony == false))
        {
            Color col2 = Color.white;
            disabled_blend = 0.2f;
            col2.a = disabled_blend;
            GetComponent<Renderer>().material.SetColor("_Color", col2);
        }
	}
	
	public void setSelector(MenuSelector selector)
	{
		my_selector = selector;
	}
	
	public void setSelectorID(int id,bool update_position)
	{
		selector_id = id;
        // true snaps to the slot; false leaves Update to ease the item there.
        if (update_position)
        {
            float x = selector_id * my_selector.itemWidth;
            Vector3 t = transform.localPosition;
            t.x = x;

            transform.localPosition = t;
        }
	}
	
	public Materialy getZnaczek()
	{
		return material;
	}
	
	public void FocusText(bool mode) 
	{
		TextSettings Txt = (TextSettings)gameObject.GetComponent( typeof( TextSettings ) );
		// Focus colours are ignored while the select animation is still running.
		if (!selected && Txt)
		{
			if(mode)
				Txt.mColor = FocusColor;
			else
				Txt.mColor = DeselectColor;
		}
	}
	
	public bool isSold()
	{
		return sold;
	}

    public void Select()
    {
        TextSettings Txt = (TextSettings)gameObject.GetComponent(typeof(TextSettings));
        if (Txt)
        {
            Txt.mColor = SelectColor;
        }
        // Setting one flag and clearing the other keeps the two blend animations from fighting
        // over selection_blend.
        selected = true;
        unselected = false;
    }

    public void Unselect()
    {
        TextSettings Txt = (TextSettings)gameObject.GetComponent(typeof(TextSettings));
        if (Txt)
        {
            Txt.mColor = DeselectColor;
        }
        selected = false;
        unselected = true;
    }



}
