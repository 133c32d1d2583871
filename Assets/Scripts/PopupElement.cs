/*
 * Fades a group of renderers in and out. Show and Hide start a timer running between 0 and 1 at
 * three units per second. Update maps that timer through the menu's easing curve to an alpha
 * applied to the child renderers.
 */
using UnityEngine;

public class PopupElement : MonoBehaviour {

    Color color_org;
    Vector3 scale_org;
    bool showing;
    bool hiding;
    float timer;
    Renderer[] renderers;
    
    // Use this for initialization
	void Start () 
    {
        renderers = gameObject.GetComponentsInChildren<Renderer>(true);
        scale_org = transform.localScale;

        if(GetComponent<Renderer>())
            color_org = GetComponent<Renderer>().material.color;
        else
            color_org = Color.white;

        // The object starts inactive at zero alpha, and it is deactivated again whenever a hide
        // finishes.
        gameObject.SetActiveRecursively(false);
        SetAlpha(0);
	}
	
	// Update is called once per frame
    void Update()
    {
        if (showing)
        {
            if (timer >= 1)
              showing = false;          

            // The end check runs before evaluation, so the last frame still applies the curve at a
            // timer at or past 1.
            float t = PrintShopMenu.instance.ButtonEasing.Evaluate(timer);
            SetAlpha(t);

            timer += Time.deltaTime * 3;
        }

        if (hiding)
        {
            if (timer <= 0)
            {
                hiding = false;
                gameObject.SetActiveRecursively(false);
            }

            float t = PrintShopMenu.instance.ButtonEasing.Evaluate(timer);
            SetAlpha(t);

            timer -= Time.deltaTime * 3;
        }
    }

    public void Show()
    {
        if (!showing)
        {
            timer = 0;
            showing = true;
            hiding = false;
        }
    }
    public void Hide()
    {
        if (!hiding)
        {
            timer = 1;
            hiding = true;
        }
    }


    public void Move(Vector3 pos)
    {
        transform.position = pos;
    }

    void SetAlpha(float a)
    {
        Color set_color = color_org;
        // The original alpha is scaled rather than replaced, so a full fade peaks at the
        // material's own alpha.
        set_color.a *= a;

        for (int n = 0; n != renderers.Length; n++)
        {
            string name = renderers[n].name;
            // The renderer named "flashicon print" is left out of the fade.
            if (name != "flashicon print")
                renderers[n].material.SetColor("_Color", set_color);
        }
    }
}
