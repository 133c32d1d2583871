/*
 * A full-screen colour overlay with three triggers. FadeOut clears from black, FadeIn darkens to
 * black, and Flash goes from white to black and then calls GalleryMenu.GotoCollection. Update
 * first waits out the delay, then steps fade by a fixed amount per frame, not per second, until it
 * passes 1.
 */
using UnityEngine;

/// <summary>
/// Full screen fader
/// </summary>
public class GalleryScreenFader : MonoBehaviour 
{
    public enum eFadeState
    {
        none,
        FadeIn,
        FadeOut,
        Flash
    }

    private eFadeState state;
    private float fade;
    private float fade_dir;

    private Color c_start;
    private Color c_end;

    private float delay;


	// Use this for initialization
	void Start () 
    {
        state = eFadeState.none;

        this.GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {

        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }
        else
        {

            if (state != eFadeState.none)
            {
                // The colour is applied before stepping, so the last frame drawn uses the final
                // fade value at or just under 1.
                Color col = Color.Lerp(c_start, c_end, fade);
                this.GetComponent<Renderer>().material
                    .SetColor("_Color", col);

                fade += fade_dir;

                // Only FadeOut hides the renderer at the end, so after FadeIn the black overlay
                // stays drawn.
                if (fade > 1.0f)
                {
                    if (state == eFadeState.FadeOut)
                    {
                        this.GetComponent<Renderer>().enabled = false;
                    }

                    if (state == eFadeState.Flash)
                    {
                        DelayedGotoCollection();
                    }
                    state = eFadeState.none;
                }

            }
        }
	}

    void DelayedGotoCollection()
    {
        GalleryMenu.instance.GotoCollection();
    }

    public void FadeOut(float _delay)
    {
        c_start = Color.black;
        c_start.a = 1;
        c_end = Color.black;
        c_end.a = 0;

        fade = 0.0f;
        // At 0.03 per frame this takes about 34 frames. FadeIn's 0.2 takes about 6 and Flash's
        // 0.05 about 21.
        fade_dir = 0.03f;

        state = eFadeState.FadeOut;
        this.GetComponent<Renderer>().material.SetColor("_Color",c_start);
        this.GetComponent<Renderer>().enabled = true;

        delay = _delay;
    }

    public void FadeIn(float _delay)
    {
        c_start = Color.black;
        c_start.a = 0;
        c_end = Color.black;
        c_end.a = 1;

        fade = 0.0f;
        fade_dir = 0.2f;

        state = eFadeState.FadeIn;
        this.GetComponent<Renderer>().material.SetColor("_Color", c_start);
        this.GetComponent<Renderer>().enabled = true;

        delay = _delay;
    }

    public void Flash()
    {
        c_start = Color.white;
        c_start.a = 1;
        c_end = Color.black;
        c_end.a = 1;

        fade = 0.0f;
        fade_dir = 0.05f;

        state = eFadeState.Flash;
        // Flash does not set delay, so it starts as soon as any leftover delay has run out.
        this.GetComponent<Renderer>().material.SetColor("_Color", c_start);
        this.GetComponent<Renderer>().enabled = true;


    }
}
