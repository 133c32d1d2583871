/*
 * Slides a menu button sideways and back, and turns taps on its child colliders into actions. A
 * tap counts only when a touch begins and ends over the same entry in colliders. Indices 0 and 1
 * just toggle the slide, and index 2 also passes ButtonId to GameMenu.HandleButton. Every instance
 * listens to the static onToggle event, so toggling one button slides back any other instance that
 * is out. Update skips all work, touches included, while the renderer is not visible.
 */
using UnityEngine;

public class WlatujacyButton : MonoBehaviour 
{
    private Camera GUICamera;
    private int buttonClicked = -1;
    private Vector3 orginal_pos;

    private float slide_x;
    private float slide_target;
    private bool activated;
    public float DlugoscWylotu;

    public GameObject[] colliders;
    public Buttons ButtonId;

    public Burn burnControll;
    public GameObject text;

    public bool OrderSend;

    private FastGUITextureC fg;

    public static System.Action onToggle;
    private bool ignore_toggle;

    /// <summary>
    /// resetSliderPos returns to the position captured here; until this runs, orginal_pos is the
    /// zero vector.
    /// </summary>
    private void RefreshAspectRatio()
    {
        orginal_pos = transform.localPosition;
    }

    void Awake()
    {
        fg = (FastGUITextureC)GetComponent(typeof(FastGUITextureC));
    }

	// Use this for initialization
	void Start () 
	{
		GUICamera = GameMenu.instance.GUICamera;

        resetSliderPos();
        
        activated = false;

        onToggle += onToggleFunc;
	}
	
	public void resetSliderPos()
	{
        transform.localPosition = orginal_pos;
        
        slide_x = 0.0f;
        slide_target = 0.0f;

        if (text)
        {
            text.GetComponent<Renderer>().enabled = true;
        }
	}

	// Update is called once per frame
	void Update () 
	{
        if (GetComponent<Renderer>().isVisible == false)
            return;

        // slide_x eases 10% per frame toward its target, and the transform is only rewritten while
        // the gap exceeds 0.01.
        slide_x = Mathf.Lerp(slide_x, slide_target, 0.1f);

        if (Mathf.Abs(slide_x - slide_target) > 0.01f)
        {
            Vector3 start_pos = Vector3.zero;
            // The button moves from x = 0 (not orginal_pos) to -DlugoscWylotu when slide_x
            // is 1.
            start_pos.x -= slide_x * DlugoscWylotu;

            transform.localPosition = start_pos;

            // Colour factor is 1 when fully in and 0.4 when fully out, e.g. slide_x 0.5 gives 0.7.
            fg.UpdateColors(Mathf.Lerp(0.4f, 1.0f, 1.0f - slide_x));
        }

        for (int j = 0; j != Input3.touches.Count; j++)
		{
			if (Input3.touches[j].phase == TouchPhase.Began)
			{
				buttonClicked = getClickedButton(j);
                // The burn button starts its fire and sound on press rather than on release.
                if (buttonClicked == 2 && burnControll != null && ButtonId == Buttons.Burn)
                {
                    Sounds.instance.FireingStart.Play();
                    burnControll.StartFire(Input.mousePosition);
                }
			}
			
			if (Input3.touches[j].phase == TouchPhase.Ended || Input3.touches[j].phase == TouchPhase.Canceled)
			{
				if(buttonClicked != -1)
				{
					// The release must land on the same collider the touch began on.
					int tmp = getClickedButton(j);
					if(tmp == buttonClicked)
					{
                        switch (buttonClicked)
                        {
                            case 0: ToggleHide(); break;
                            case 1: ToggleHide(); break;
                            case 2: 
                                ToggleHide(); 
                                GameMenu.instance.HandleButton(ButtonId); 
                                break;
                        }

                        if (buttonClicked == 2 && burnControll)
                        {
                            if (ButtonId == Buttons.Burn || ButtonId == Buttons.Ready)
                            {
                                burnControll.NormalFX.SetActiveRecursively(false);
                            }
                        }
                        
                        
                        

						buttonClicked = -1;
					}
				}
			}
		}
	}

    int getClickedButton(int j)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            RaycastHit hit;
            // Returns the first collider, in array order, hit within 100 units, or -1 if none is
            // hit.
            if (colliders[i].GetComponent<Collider>().Raycast(GUICamera.ScreenPointToRay(Input3.touches[j].position), out hit, 100))
            {
                return i;
            }
        }

        return -1;
    }

    void onToggleFunc()
    {
        // ignore_toggle is true only during this instance's own ToggleHide, so it skips its own
        // broadcast.
        if (ignore_toggle)
            return;

        if (slide_target > 0.0f)
        {
            SuperTutorial.instance.ToggleFlashing(false);
        }
        else
        {
            SuperTutorial.instance.ToggleFlashing(true);
        }

        // Another button was toggled while this one is out (target above 0.5), so this one slides
        // back in and flips its text visibility.
        if (slide_target > 0.5f)
        {
            slide_target = 0.0f;
            if (text)
            {
                text.GetComponent<Renderer>().enabled = !text.GetComponent<Renderer>().enabled;
            }


            if (OrderSend)
            {
                if (slide_target < 0.5f)
                {
                    if (OrderPreview.instance)
                    {
                        OrderPreview.instance.MoveToSaved();
                    }
                }
                else
                {
                    if (OrderPreview.instance)
                    {
                        OrderPreview.instance.MoveToCenter();
                    }
                }
            }
        }
    }

    void ToggleHide()
    {
        ignore_toggle = true;

        // Others are told first, with this instance muted, and then this one flips its own target
        // between 0 and 1.
        if (onToggle != null) onToggle();

        slide_target = 1.0f - slide_target;

        if (text)
        {
            text.GetComponent<Renderer>().enabled = !text.GetComponent<Renderer>().enabled;
        }

        if (slide_target > 0.0f)
        {
            SuperTutorial.instance.ToggleFlashing(false);
        }
        else
        {
            SuperTutorial.instance.ToggleFlashing(true);
        }

        // Sliding out (target 1) moves the order preview to the centre; sliding back in moves it
        // to its saved place.
        if (OrderSend)
        {
            if (slide_target < 0.5f)
            {
                if (OrderPreview.instance)
                {
                    OrderPreview.instance.MoveToSaved();
                }
            }
            else
            {
                if (OrderPreview.instance)
                {
                    OrderPreview.instance.MoveToCenter();
                }
            }
        }

        ignore_toggle = false;
    }

    void ToggleHideNow()
    {
        // Zeroing both at once leaves Update no gap, so nothing is animated.
        slide_x = slide_target = 0.0f;
    }
}
