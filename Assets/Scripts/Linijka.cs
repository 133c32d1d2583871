/*
 * Draws an animated height ruler for the model. Show takes the model's top from SkinnedMesh
 * bounds, and ChangeHeight rescales the ruler from there. Update eases the line end, vertical
 * marker and camera-facing plate toward that height, while fading the shadow, lines, plate and
 * label in.
 */
using UnityEngine;

public class Linijka : MonoBehaviour
{

    public GameObject Cien;
    public GameObject TextPivot;
    public TextMesh Text;
    public LineRenderer LineH;
    public LineRenderer LineV;
	
	public GameObject Tabliczka;
	public Renderer TabliczkaRenderer;

    float model_height;
    float height;
    float height_target;
    float base_height;
    float height_text_set;
    float cien_val;
    float cien_val_target;
	float cien_alpha;

    void Start()
    {
		// This is read before SetCienAlpha(0) below, so the shadow's authored alpha becomes the
		// ceiling for every later fade.
		cien_alpha = Cien.GetComponent<Renderer>().material.GetColor("_Color").a;
		
        cien_val = 0;
        cien_val_target = cien_val;

        height = 0;
        height_target = 0;
        SetCienAlpha(0);

        LineH.GetComponent<Renderer>().enabled = false;
        LineV.GetComponent<Renderer>().enabled = false;
        
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame closes 10% of the gap and stops moving the parts once within 0.01.
        if (Mathf.Abs(height - height_target) > 0.01f)
        {
            height = Mathf.Lerp(height, height_target, 0.1f);

            LineH.SetPosition(1, new Vector3(0, height, 0));
            LineV.transform.localPosition = new Vector3(0, height, 0);
            Tabliczka.transform.localPosition = new Vector3(0, height, 0);
        }
        if (Mathf.Abs(cien_val - cien_val_target) > 0.01f)
        {
            cien_val = Mathf.Lerp(cien_val, cien_val_target, 0.1f);
            SetCienAlpha(cien_val);

        }
        Vector3 cam_delta = Camera.main.transform.position - Tabliczka.transform.position;
        Tabliczka.transform.LookAt(Camera.main.transform.position);
    }

    void UpdateHeightText()
    {
        // The shown value is the base size times the scale factor. With base 5.5 and scale 2, the
        // text reads 11 cm / 4 inches, both rounded to whole numbers.
        float cm = base_height * height_text_set;
        float inch = cm * 0.393700787f;

        Text.text = cm.ToString("0") + " cm / " + inch.ToString("0") + " \"";
    }

    public void ChangeHeight(float new_height)
    {
        height_text_set = new_height;
        height_target = height_text_set * model_height;

        UpdateHeightText();
    }

    public void Show(float new_height)
    {
        LineH.SetPosition(1, Vector3.zero);
        LineH.GetComponent<Renderer>().enabled = true;
        LineV.GetComponent<Renderer>().enabled = true;

        // A slider value of 0..1 maps linearly to a base size of 1..10; Mathf.Lerp clamps values
        // outside that range.
        base_height = Mathf.Lerp(1, 10, new_height);

        height_text_set = 1;
        // The ruler's target end sits 0.13 below the mesh top. Height restarts at 0, so the ruler
        // grows up from its base each time it is shown.
        model_height = SkinnedMesh.instance.bounds.max.y - 0.13f;

        height = 0;
        height_target = height_text_set * model_height;

        UpdateHeightText();

        cien_val_target = 1;
    }

    void SetCienAlpha(float a)
    {
        Color cien_color = Color.white;
        cien_color.a = a * cien_alpha;
        Cien.GetComponent<Renderer>().material.SetColor("_Color", cien_color);
		
		cien_color = Color.white;
        cien_color.a = a * cien_alpha;
		TabliczkaRenderer.material.SetColor("_Color", cien_color);
		
		LineH.sharedMaterial.SetColor("_TintColor", cien_color);
		
        cien_color = Color.black;
        cien_color.a = a * cien_alpha;
        Text.GetComponent<Renderer>().material.SetColor("_Color", cien_color);
    }
}
