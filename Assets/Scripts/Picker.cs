/*
 * Drives the interactive shaping and decorating of a turned shape built from a column of control
 * points. Awake registers the singleton. Start either loads the pot stored under "TempDzban" or
 * builds a random one, depending on PlayerPrefs flags. Each frame, Update dispatches on tool_mode:
 * animated resets and demo blends, drag shaping in Gniecenie, or stroke painting and pattern
 * pasting in Malowanie. All persistent state lives in one DzbanekSave, which Save writes out and
 * Load reads back; the undo lists inside it are filled just before each paint stroke or pattern
 * paste.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

public class Picker : MonoBehaviour
{
	/// <summary>
	/// Skinned mesh whose sharedMesh is swapped by SetMesh; when a shaping drag ends, Update bakes
	/// it into baked_mesh.
	/// </summary>
	public SkinnedMeshRenderer MeshFilterDzbanka;
	/// <summary>
	/// Renderer that receives clay, baked, bump and specular settings in Wypal and height-based
	/// tiling in UpdateTextures; Start captures its starting specular values so Wypal(false) can
	/// restore them.
	/// </summary>
	public MeshRenderer MeshZFreezowany;
	/// <summary>
	/// Fallback used by SetMesh whenever it is passed null.
	/// </summary>
	public Materialy_Ornament MeshDefaultowy;
	
	/// <summary>
	/// UpdateHeight sets the shadow texture scale to 1/(first point's x scale * ShadowNachylenie +
	/// ShadowOffset); with the defaults, scale x 2 gives 0.5, and offset -(0.5-1)/2 = 0.25 keeps
	/// the enlarged shadow centred.
	/// </summary>
	public float ShadowOffset = 0.00f;
	public float ShadowNachylenie = 1.0f;
	public Transform Shadow;
	
	/// <summary>
	/// Ordered column of points; UpdateHeight positions index 1 and every later one from index 0,
	/// so at least two are required, and the last element is treated as the top edge when painting.
	/// </summary>
	public Transform[] PunktyKontrolne;
	/// <summary>
	/// World-space Y range of the control points, recomputed on every FindNearest call and used to
	/// reject hits above or below the shape.
	/// </summary>
	public float minYPunktyKontrolne;
	public float maxYPunktyKontrolne;
	
	/// <summary>
	/// Horizontal pattern bands addressed by row 0..31 in PasteTexture and PasteTexturePasek.
	/// </summary>
	public Renderer[] Stripes;
	/// <summary>
	/// Paint texture: every paint row is written across columns 0..7, and rows are addressed 0..63.
	/// </summary>
	public Texture2D TeksturaKolorow;
	/// <summary>
	/// Highlight overlay. Malowanie clears it each frame and PasteMarker redraws the rows under the
	/// cursor.
	/// </summary>
	public Texture2D TeksturaMarkera;
	/// <summary>
	/// Texture of the selected non-ornament material, loaded from Resources in SetZnaczek and
	/// assigned to stripes when pasting.
	/// </summary>
	Texture2D Znaczek;
	/// <summary>
	/// Pixels of Znaczek, filled only for paint materials; element 0 is used as the paint colour.
	/// </summary>
	Color[] znaczek_data;
	Color[] empty_marker;
	
	/// <summary>
	/// Up to three distinct paint colours seen by PasteFarbe; used3DifferentColors turns true when
	/// the third one is recorded. Reset(true) clears the tracking.
	/// </summary>
	Color[] usedColors;
	int	usedColorsNo;
	public bool used3DifferentColors;
	
	[HideInInspector]
	public ToolMode tool_mode;
	[HideInInspector]
	public MalowanieMode malowanie_mode;
	
	bool demo_mode;
	public enum ToolState: int
	{
		None    = 0,
		Push    = 1,
		Pull    = 2,
		Grab    = 3
	}
    
    /// <summary>
    /// Smallest distance found by the latest FindNearest pass; the search restarts it at infinity.
    /// </summary>
    float min_len = System.Single.PositiveInfinity;
    bool height_grabbed;

    bool znaczek_loop;
    bool podswietlonyPasek;
	
	/// <summary>
	/// Last Picker to run Awake; an earlier one is only logged, then replaced.
	/// </summary>
	public static Picker instance;
	
	/// <summary>
	/// Nearest point and its array neighbours (index -1 and +1), set by FindNearest; a neighbour
	/// stays null at either end of the array.
	/// </summary>
	Transform najblizszy_punkt_kontrolny = null;
	Transform najblizszy_punkt_kontrolny_sasiad1 = null;
	Transform najblizszy_punkt_kontrolny_sasiad2 = null;
	
	/// <summary>
	/// Normalised 0..1 height. UpdateHeight eases it toward height_control_target on each call and
	/// then repositions the points from it.
	/// </summary>
	[HideInInspector]
	public float height_control;
	float height_control_target;
	float prev_height_control;
	
	/// <summary>
	/// Hit point from the previous shaping frame; Gniecenie subtracts it to get the vertical drag.
	/// </summary>
	Vector3 grab_point;
	
	void Awake()
	{
		if (instance != null)
		{
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		}
		instance = this;
        // Stores a freshly constructed DzbanekSave under "DUMMYDzban".
        DzbanekSave dummy = new DzbanekSave();
        SaveGame.SetObject("DUMMYDzban", dummy);

        RR = new Vector3[10];

        // A single mesh is reused for every BakeMesh call at drag end; MarkDynamic hints that it
        // is rewritten often.
        baked_mesh = new Mesh();
        baked_mesh.MarkDynamic();
    }
	
	// Use this for initialization
	void Start ()
	{
        // Kept so that Wypal(false) can put back the unfired specular look after Wypal(true)
        // overrides it.
        default_specular_color = MeshZFreezowany.GetComponent<Renderer>().material.GetColor("_SpecColor");
        default_specular_shines = MeshZFreezowany.GetComponent<Renderer>().material.GetFloat("_Shininess");

        // Must exist before makeRandomDzbanek, which Reset(true) and Load below reach.
        reset_scales_random = new Vector3[PunktyKontrolne.Length];
		height_grabbed = false;
		demo_mode = false;
        
        tool_mode = ToolMode.None;
		malowanie_mode = MalowanieMode.None;
		
		// Created before Load and Reset because Reset(true) writes into save.save_wzorkow.
		save = new DzbanekSave();
		
		// Reset save to start new game
		if (PlayerPrefs.GetInt("GameVersion", 0)==0)
		{
			SaveGame.setCreateState(0);
			PlayerPrefs.DeleteKey("TempDzban");
		}
		PlayerPrefs.SetInt("GameVersion", 1);

		// QuitWasOK is set to 1 only by Save and LoadFromWeb, so a previous session that ended
		// without either has its temp pot discarded. Zeroing the flag here means the next session
		// again depends on a Save.
		if (PlayerPrefs.GetInt("QuitWasOK", 0)==0)
		{
			SaveGame.setCreateState(0);
			PlayerPrefs.DeleteKey("TempDzban");
		}
		PlayerPrefs.SetInt("QuitWasOK", 0);
		
		if (PlayerPrefs.HasKey("TempDzban"))
		{
			// wydrukowany dzbanek
			Load("TempDzban");
		}
		else
		{
			Reset(true);
		}
		// new_ornament is set by Load only when the saved ornament id resolves, so otherwise the
		// default mesh is installed.
		if (new_ornament==null)
		{
			SetMesh(null);
		}
		// Syncing the target first makes UpdateHeight place the points at the loaded height
		// instead of easing toward it.
		height_control_target = height_control;
		UpdateHeight();
		
		// Sized to the marker texture; ClearMarker returns early while this is still null.
		empty_marker = new Color[TeksturaMarkera.width * TeksturaMarkera.height];
		ClearMarker(true);

		SkinnedMesh.instance.Init();
		SkinnedMesh.instance.Freeze();

		UpdateTextures();
	}
	
	void OnApplicationQuit()
	{
		print ("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Starts LoadFromWeb by name, passing the create state that the reloaded scene will see.
	/// </summary>
	[ContextMenu("Wczytaj Dznana z Portala")]
	public void LoadWebDznan(int mode)
	{
		StartCoroutine("LoadFromWeb", mode);
	}
    
    /// <summary>
    /// File name appended to the portal path when LoadFromWeb builds its request.
    /// </summary>
    public String WebSave;
    
    /// <summary>
    /// Waits for the request, then stores the response text as TempDzban and sets QuitWasOK so the
    /// next Start keeps it. Reloading the scene makes Start call Load("TempDzban"), and a mode of 2
    /// makes Load show the fired look.
    /// </summary>
    IEnumerator LoadFromWeb(int mode) {
        WWW www = new WWW("http://www.shapes-portal.example/public/pots/"+WebSave);
        yield return www;
		
		PlayerPrefs.SetString("TempDzban", www.text);
		SaveGame.setCreateState(mode);
		PlayerPrefs.SetInt("QuitWasOK", 1);
		Application.LoadLevel("Pottery");
    }

	/// <summary>
	/// Each call closes a fraction 4.5*deltaTime of the gap to the target. At 60 fps that is 0.075,
	/// so 0.3 toward 0.5 becomes 0.315. Point 1 is then placed at y = height*0.9, and every later
	/// point is offset from its predecessor by the full vector from point 0 to point 1, giving even
	/// spacing.
	/// </summary>
	void UpdateHeight()
	{
		height_control = Mathf.Lerp(height_control, height_control_target, 4.5f * Time.deltaTime);
		height_control = Mathf.Clamp01(height_control);
		height_control_target = Mathf.Clamp01(height_control_target);

		Vector3 tmp_pos = PunktyKontrolne[1].localPosition;
		tmp_pos.y = height_control*0.9f;
		PunktyKontrolne[1].localPosition = tmp_pos;
		
		Vector3 Delta = PunktyKontrolne[1].localPosition - PunktyKontrolne[0].localPosition;
		
		for(int i=2; i!=PunktyKontrolne.Length; ++i)
		{
			PunktyKontrolne[i].localPosition = PunktyKontrolne[i-1].localPosition + Delta;
		}
		
		// Only the first control point's x scale drives the shadow size.
		float tmp_delta = 1.0f/(PunktyKontrolne[0].localScale.x * ShadowNachylenie + ShadowOffset);
		Shadow.GetComponent<Renderer>().material.SetTextureScale("_MainTex",new Vector2(tmp_delta,tmp_delta));
		Shadow.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(-(tmp_delta-1)/2,-(tmp_delta-1)/2));
		UpdateTextures();
	}
	
	/// <summary>
	/// Vertical tiling equals height_control with offset 1-h, so UV v maps to (1-h)+v*h; with h=0.3
	/// the range 0.7..1.0 is shown. GlinaMaterial gets scale -1/h, which flips it vertically, e.g.
	/// -2 at h=0.5.
	/// </summary>
	void UpdateTextures()
	{
		float tmp_scale = height_control;
        
        MeshZFreezowany.GetComponent<Renderer>().material.SetTextureScale("_MainTex",new Vector2(1,tmp_scale));
        MeshZFreezowany.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(0,1-tmp_scale));

        MeshZFreezowany.GetComponent<Renderer>().materials[1].SetTextureScale("_MainTex",new Vector2(0,tmp_scale));
        MeshZFreezowany.GetComponent<Renderer>().materials[1].SetTextureOffset("_MainTex",new Vector2(0,1-tmp_scale));

        GlinaMaterial.GetComponent<Renderer>().material.SetTextureScale("_MainTex",new Vector2(1,-1/tmp_scale));
    }

	
	/// <summary>
	/// A single pass records the Y extent and the nearest point by world distance. A strict &lt;
	/// keeps the earlier point on ties, and the neighbours are reset whenever a closer point
	/// replaces the current one.
	/// </summary>
	void FindNearest(Vector3 grab_point)
	{
		najblizszy_punkt_kontrolny = null;
		min_len = System.Single.PositiveInfinity;
		
		minYPunktyKontrolne = PunktyKontrolne[0].position.y;
		maxYPunktyKontrolne = PunktyKontrolne[0].position.y;
		
		for(int i=0; i!=PunktyKontrolne.Length; ++i)
		{
			if (PunktyKontrolne[i].position.y<minYPunktyKontrolne)
				minYPunktyKontrolne = PunktyKontrolne[i].position.y;
			if (PunktyKontrolne[i].position.y>maxYPunktyKontrolne)
				maxYPunktyKontrolne = PunktyKontrolne[i].position.y;
				
			float tmplen = Vector3.Distance(PunktyKontrolne[i].position, grab_point);
			
			if (tmplen < min_len)
			{
				najblizszy_punkt_kontrolny = PunktyKontrolne[i];
                
				najblizszy_punkt_kontrolny_sasiad1 = null;
				najblizszy_punkt_kontrolny_sasiad2 = null;
				if(i-1>=0)
					najblizszy_punkt_kontrolny_sasiad1 = PunktyKontrolne[i-1];
				if(i+1<=PunktyKontrolne.Length-1)
					najblizszy_punkt_kontrolny_sasiad2 = PunktyKontrolne[i+1];
				
				min_len = tmplen;
			}
		}
	}
	
	/// <summary>
	/// Finds the first hit on the fixed layer mask and projects it onto x=0, so local_distance
	/// equals |hit.x|. The radius adds 15% of each neighbour's x scale to the nearest x scale, then
	/// pulls the sum 40% toward 1. Example: three points at 1.0 give 1.3, then 1.3-0.12 = 1.18; an
	/// end point gives 1.15, then 1.09.
	/// </summary>
	void UpdateCursor()
	{
		RaycastHit[] hit = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input2.mousePosition), Mathf.Infinity, 256);
		
		bool over_surface = false;
		
		if (hit.Length > 0)
		{
			Vector3 punkt_do_sprawdzenia;
			punkt_do_sprawdzenia = hit[0].point;
			punkt_do_sprawdzenia.x = 0.0f;
			
			FindNearest(hit[0].point);

			Vector3 skala_pkt = najblizszy_punkt_kontrolny.localScale;
			skala_pkt.y = 0.0f;
	
			float local_radius = skala_pkt.x;
			if (najblizszy_punkt_kontrolny_sasiad1)
			{
				Vector3 tmp_skala_sasiad1 = najblizszy_punkt_kontrolny_sasiad1.localScale;
				tmp_skala_sasiad1.y = 0.0f;
				skala_pkt += tmp_skala_sasiad1 * 0.15f;
			}
			if (najblizszy_punkt_kontrolny_sasiad2)
			{
				Vector3 tmp_skala_sasiad2 = najblizszy_punkt_kontrolny_sasiad2.localScale;
				tmp_skala_sasiad2.y = 0.0f;
				skala_pkt += tmp_skala_sasiad2 * 0.15f;
			}
			
			if (skala_pkt.x > 1.0f)
			{
				local_radius = skala_pkt.x -Mathf.Abs(1.0f - skala_pkt.x) * 0.4f;
			}
			else
			{
				local_radius = skala_pkt.x +Mathf.Abs(1.0f - skala_pkt.x) * 0.4f;
			}
			
			float local_distance = Vector3.Distance(punkt_do_sprawdzenia, hit[0].point);

			// The hit counts as over the surface within radius+0.5 of the axis and between
			// minY-0.5 and maxY+0.3.
			if (local_distance < local_radius+0.5f && 
				!(punkt_do_sprawdzenia.y > maxYPunktyKontrolne + 0.3f || punkt_do_sprawdzenia.y < minYPunktyKontrolne - 0.5f))
			{
				over_surface = true;
			}
		}
	}
	
	ToolState tool_state = ToolState.None;
	ToolState next_tool_state = ToolState.None;
	

	/// <summary>
	/// Called from Update while the button is held in Gniecenie mode. Uses this object's own
	/// collider for the raycast. A hit near the axis adjusts height, and moving toward or away from
	/// the axis shrinks or grows the nearest point's x and z scale.
	/// </summary>
	void Gniecenie()
	{
		RaycastHit hit = new RaycastHit();
		if (Input2.GetMouseButtonUp(0))
		{
			// Sentinel far below any real distance, so the prev_pick_distance < local_r test
			// passes on the first frame of the next drag.
			prev_pick_distance = -10000.0f;
		}
		if (GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input2.mousePosition), out hit, Mathf.Infinity))
		{
			Vector3 punkt_do_sprawdzenia;
			punkt_do_sprawdzenia = hit.point;
			punkt_do_sprawdzenia.x = 0.0f;

			FindNearest(hit.point);
			
			// Hits more than 0.3 above the top point or 0.5 below the bottom one are ignored for
			// this frame.
			if (punkt_do_sprawdzenia.y > maxYPunktyKontrolne + 0.3f ||
				punkt_do_sprawdzenia.y < minYPunktyKontrolne - 0.5f)
				return;
			
			Vector3 drag_offset = hit.point - grab_point;
			grab_point = hit.point;
            
			if(!height_grabbed)
			{
				height_grabbed = true;
			}
			
			Vector3 skala_pkt = najblizszy_punkt_kontrolny.localScale;
			skala_pkt.y = 0.0f;
	
			float local_radius = skala_pkt.x;
			if (najblizszy_punkt_kontrolny_sasiad1)
			{
				Vector3 tmp_skala_sasiad1 = najblizszy_punkt_kontrolny_sasiad1.localScale;
				tmp_skala_sasiad1.y = 0.0f;
				skala_pkt += tmp_skala_sasiad1 * 0.15f;
			}
			if (najblizszy_punkt_kontrolny_sasiad2)
			{
				Vector3 tmp_skala_sasiad2 = najblizszy_punkt_kontrolny_sasiad2.localScale;
				tmp_skala_sasiad2.y = 0.0f;
				skala_pkt += tmp_skala_sasiad2 * 0.15f;
			}
			
			if (skala_pkt.x > 1.0f)
			{
				local_radius = skala_pkt.x -Mathf.Abs(1.0f - skala_pkt.x) * 0.4f;
			}
			else
			{
				local_radius = skala_pkt.x +Mathf.Abs(1.0f - skala_pkt.x) * 0.4f;
			}
			
			float local_distance = Vector3.Distance(punkt_do_sprawdzenia, hit.point);
				
			// Near the axis (|x| < 0.8) the vertical drag is clamped to ±0.2 and scaled by 0.05,
			// so the height target moves at most 0.01 per frame.
			if (local_distance < 0.8f)
			{
				Debug.DrawLine(najblizszy_punkt_kontrolny.transform.position, punkt_do_sprawdzenia, Color.white);
				
				drag_offset.y = Mathf.Clamp(drag_offset.y, -0.2f, 0.2f);
				height_control_target += drag_offset.y * 0.05f;
			}
			
			// Re-read unflattened so the y scale written back below keeps its value.
			skala_pkt = najblizszy_punkt_kontrolny.localScale;
			if(tool_state!=ToolState.None)
				if (Mathf.Abs(local_distance - local_radius) > 0.3f)
			{
				tool_state = ToolState.None;
			}
						
			// Both None and Grab lead here, so this block runs on each accepted hit.
			if ((tool_state==ToolState.None)||(tool_state==ToolState.Grab))
			{
				tool_state = ToolState.Grab;
				// Maps x scale 0.2..2.3 onto a threshold 1.35..2.35; x = 1.25 gives t = 0.5 and r
				// = 1.85. Scale changes only while the previous pick distance is below it.
				float local_t = Mathf.InverseLerp(0.2f, 2.3f, skala_pkt.x);
				float local_r = Mathf.Lerp(1.35f, 2.35f, local_t);
				
				if (prev_pick_distance < local_r)
				{
				// Change in distance from the axis since the last frame. Beyond ±0.01, x and z
				// move by 0.6*deltaTime (0.01 per frame at 60 fps) plus up to ±0.006 of jitter:
				// outward grows, inward shrinks.
				float local_delta = (local_distance - prev_pick_distance) * 1.0f;
				
					if (Mathf.Abs(local_delta) > 0.01f)
					{
						float tmp_delta = 0.6f * Time.deltaTime;
						
						if (local_delta > 0.0f)
						{
							skala_pkt.x += tmp_delta + (UnityEngine.Random.value-0.5f)*0.012f;
							skala_pkt.z += tmp_delta + (UnityEngine.Random.value-0.5f)*0.012f;
						}
						else
						{
							skala_pkt.x -= tmp_delta + (UnityEngine.Random.value-0.5f)*0.012f;
							skala_pkt.z -= tmp_delta + (UnityEngine.Random.value-0.5f)*0.012f;
						}
					}
					else
					{
						// When the pointer holds still, x and z each move 90% toward their mean,
						// evening out the cross-section; e.g. 1.0 and 1.2 become 1.09 and 1.11.
						float tmp_scale = (skala_pkt.x +  skala_pkt.z) * 0.5f; 
						skala_pkt.x = Mathf.Lerp(skala_pkt.x, tmp_scale, 0.9f);
						skala_pkt.z = Mathf.Lerp(skala_pkt.z, tmp_scale, 0.9f);
					}
						// Keeps every cross-section inside 0.2..2.3, the same range used by the
						// threshold mapping above.
						skala_pkt.x = Mathf.Clamp(skala_pkt.x, 0.2f, 2.3f);
						skala_pkt.z = Mathf.Clamp(skala_pkt.z, 0.2f, 2.3f);
				}
				
				prev_pick_distance = local_distance;
			
				najblizszy_punkt_kontrolny.localScale = skala_pkt;
			}
			
			najblizszy_punkt_kontrolny.localScale= skala_pkt;
		}
	}
	
	/// <summary>
	/// On a hit on the fixed layer mask, compares |hit.x| with the length of the nearest point's
	/// (x,0,z) scale, e.g. 1.414 for (1,0,1). Inside that radius it stores the starting grab point
	/// and enters Gniecenie mode.
	/// </summary>
	void GrabControlStart()
	{
		RaycastHit[] hit = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input2.mousePosition), Mathf.Infinity, 256);
		if (hit.Length > 0)
		{
			Vector3 punkt_do_sprawdzenia;
			punkt_do_sprawdzenia = hit[0].point;
			punkt_do_sprawdzenia.x = 0.0f;

			FindNearest(hit[0].point);
			
			Vector3 skala_pkt = najblizszy_punkt_kontrolny.localScale;
			skala_pkt.y = 0.0f;
			
			float local_radius = skala_pkt.magnitude;
			float local_distance = Vector3.Distance(punkt_do_sprawdzenia, hit[0].point);
			
			if(local_distance < local_radius)
			{
				grab_point = hit[0].point;
				
				tool_mode = ToolMode.Gniecenie;
			}
		}
	}

	/// <summary>
	/// Targets that the Reset and Demo branches of Update blend toward; filled by makeRandomDzbanek
	/// and makeRandomDzbanekDemo.
	/// </summary>
	Vector3[] reset_scales_random;
	float reset_height_random;
	float reset_start_time;

	/// <summary>
	/// Skips everything while OrderPreview reports a grab. The UnDemo, Demo and Reset branches
	/// blend the scales and height toward their targets at fixed per-frame fractions (20%, 3%/1%
	/// and 20%). In demo mode, DemoMode runs and all tool handling below is skipped.
	/// </summary>
	void Update () 
	{
		if (OrderPreview.instance.isGrabbed())
			return;

 		if ( tool_mode == ToolMode.UnDemo )
		{
			if (save!=null)
			{
				height_control_target = unDemo_save.height;
				for(int i=0; i!=PunktyKontrolne.Length; i++)
					PunktyKontrolne[i].localScale = Vector3.Lerp(PunktyKontrolne[i].localScale, unDemo_save.Skale[i], 0.20f);
				UpdateHeight();
			}
			// After 1.5 s of blending back toward the pre-demo pot, control returns to no tool.
			if (Time.time > undemo_time+1.5f)
				tool_mode = ToolMode.None;
		}

 		if ( tool_mode == ToolMode.Demo )
		{
            height_control_target = Mathf.Lerp(height_control_target, reset_height_random, 0.01f);
            for (int i = 0; i != PunktyKontrolne.Length; i++)
                PunktyKontrolne[i].localScale = Vector3.Lerp(PunktyKontrolne[i].localScale, reset_scales_random[i], 0.03f);
            UpdateHeight();
		}

		if ( tool_mode == ToolMode.Reset )
		{
			height_control_target = Mathf.Lerp(height_control_target, reset_height_random, 0.20f);
			for(int i=0; i!=PunktyKontrolne.Length; i++)
				PunktyKontrolne[i].localScale = Vector3.Lerp(PunktyKontrolne[i].localScale, reset_scales_random[i], 0.20f);
			UpdateHeight();
			// The 1.5 s reset animation hands control back to shaping.
			if (Time.time >= reset_start_time + 1.5f)
				tool_mode = ToolMode.Gniecenie;
		}

		if (demo_mode)
        {
            DemoMode();
            return;
        }

        if (tool_mode == ToolMode.None || tool_mode == ToolMode.Wypalanie)
        {
            PotterWheel.instance.setPredkoscObrotu(1.0f);
        }

        if ( tool_mode == ToolMode.Gniecenie )
        {
            UpdateHeight();
            PotterWheel.instance.setPredkoscObrotu(16.0f);
            if (Input2.GetMouseButton(0))
                Gniecenie();
            // On release the current skinned shape is baked into baked_mesh and the drag state is
            // cleared.
            if (Input2.GetMouseButtonUp(0))
            {
                MeshFilterDzbanka.BakeMesh(baked_mesh);
                height_grabbed = false;
                tool_state = ToolState.None;
            }
		}
		if ( tool_mode == ToolMode.Malowanie )
		{
			PotterWheel.instance.setPredkoscObrotu(0.2f);
			Malowanie();
		}
		if(tool_mode == ToolMode.Wypalanie)
        {
            OrderPreview.instance.HeightFix();
        }
    }
	
	/// <summary>
	/// Restores the most recent paint snapshot and pops it; the pixel array must match
	/// TeksturaKolorow's size, since it came from GetPixels on it.
	/// </summary>
	public void UndoFarbe()
	{
        if(save.historia_farby.Count > 0)
		{
			Color[] pixele = save.historia_farby[save.historia_farby.Count-1];
			TeksturaKolorow.SetPixels(pixele);
			TeksturaKolorow.Apply();
			save.historia_farby.RemoveAt(save.historia_farby.Count-1);
            
            BakeCamera.instance.Bake();
   			OrderPreview.instance.UpdatePodobienswo();
        }
	}
	
	/// <summary>
	/// Restores all 32 pattern slots from the last snapshot and repastes each one. MakeSaveWzorek
	/// changes the selection through SetZnaczek, so tmp holds the user's material and
	/// SetZnaczek(tmp, false) puts it back. The similarity refresh runs even when there is nothing
	/// to undo.
	/// </summary>
	public void UndoWzorek()
	{
		if(save.historia_wzorkow.Count > 0)
		{
			Materialy tmp = wybrany_material;
			
			PasekWzorkow[] previous_pasekWzorkow = save.historia_wzorkow[save.historia_wzorkow.Count-1];
			for(int j=0; j!=32; j++)
			{
				save.save_wzorkow[j].material_id = previous_pasekWzorkow[j].material_id;
				save.save_wzorkow[j].pasek_y = previous_pasekWzorkow[j].pasek_y;
				instance.MakeSaveWzorek(j, save.save_wzorkow[j].material_id, save.save_wzorkow[j].pasek_y);
			}
			save.historia_wzorkow.RemoveAt(save.historia_wzorkow.Count-1);
            ClearMemory();
            SetZnaczek(tmp, false);
            BakeCamera.instance.Bake();
		}
   		OrderPreview.instance.UpdatePodobienswo();
    }
	
    Mesh baked_mesh;
	
    /// <summary>
    /// Set when a paint press begins and cleared on the first hit of that stroke, so each stroke
    /// stores exactly one undo snapshot.
    /// </summary>
    bool history_button_down;
    float pad_hold_timer;
    float prev_move_magnitude;

	/// <summary>
	/// Runs every frame in Malowanie mode for each touch. Pattern modes draw a highlight and paste
	/// on release; paint mode blends colour into the touched rows while held. Nothing happens
	/// without a selected material or a painting sub-mode.
	/// </summary>
	void Malowanie()
	{
		float tmp_dist = 0;
		float tmp_max = 0;
		Vector3 hitpoint = Vector3.zero;

		if (wybrany_material == null)
			return;
		if (malowanie_mode == MalowanieMode.None)
			return;

		// Clears without uploading; PasteMarker applies the redrawn overlay at the end of the
		// frame.
		ClearMarker(false);

		// History buffer
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			if (malowanie_mode == MalowanieMode.Farby)
				history_button_down = true;
		}

	
		// Cursor paste marker
		for(int iTouch=0; iTouch != Input3.touches.Count; ++iTouch)
		{
			RaycastHit[] hit = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input3.touches[iTouch].position), Mathf.Infinity, 256);
            if (hit.Length > 0)
            {
                if (Input3.Button(iTouch)||Input3.ButtonUp(iTouch))
                {
                    hitpoint = hit[0].point;
                    hitpoint.x = 0.0f;     // mmusi lezec na osi X  

					Debug.DrawLine (hitpoint, hitpoint+(Vector3.right*10));

                    // wyszukanie nailblizszego punktu kontrolnego
                    Transform nearest = null;
                    float tmpmin = System.Single.PositiveInfinity;
                    for (int j = 0; j != PunktyKontrolne.Length; ++j)
                    {
                        float tmplen = Vector3.Distance(PunktyKontrolne[j].position, hit[0].point);
                        if (tmplen < tmpmin)
                        {
                            nearest = PunktyKontrolne[j];
                            tmpmin = tmplen;
                        }
                    }

                    // Same 40%-toward-1 radius as UpdateCursor, but without neighbour
                    // contributions.
                    Vector3 skala_pkt = nearest.localScale;
                    skala_pkt.y = 0.0f;
                    tmp_max = skala_pkt.x;

                    if (skala_pkt.x > 1.0f)
                    {
                        tmp_max = skala_pkt.x - Mathf.Abs(1.0f - skala_pkt.x) * 0.4f;
                    }
                    else
                    {
                        tmp_max = skala_pkt.x + Mathf.Abs(1.0f - skala_pkt.x) * 0.4f;
                    }

                    tmp_dist = Vector3.Distance(hitpoint, hit[0].point);
                    // wstawienie w odpowiedni punkt
                    int pos_y = (int)((PunktyKontrolne[(PunktyKontrolne.Length - 1)].transform.position.y - hitpoint.y + 0.3f) / 6.0f * 32.0f * 1.02f);
                    pos_y = 32 - pos_y;
                    pos_y = Mathf.Clamp(pos_y + 2, 0, 32);

                    if (tmp_dist < tmp_max)
                        if (hitpoint.y < PunktyKontrolne[PunktyKontrolne.Length - 1].transform.position.y)
                        {
                            // wstawienie markera
                            if (malowanie_mode != MalowanieMode.Farby)
                                StartCoroutine(PasteMarker(pos_y, wybrany_material.Height));

                            if (history_button_down && malowanie_mode == MalowanieMode.Farby)
                            {
                                UpdateHistorieMalowania();
                                history_button_down = false;
                            }
                            // wstawienie farby
                            if (malowanie_mode == MalowanieMode.Farby)
                            {
                                // Paint rows are even and counted from 64. A hit 1.0 below the top
                                // gives 0.8/6*32*1.02 = 4.35, truncated to 4, doubled to 8, so
                                // rows 56 and 57 are painted.
                                pos_y = (int)((PunktyKontrolne[(PunktyKontrolne.Length - 1)].transform.position.y - hitpoint.y - 0.2f) / 6.0f * 32.0f * 1.02f) * 2;
                                pos_y = 64 - pos_y;
                                pos_y = Mathf.Clamp(pos_y, 0, 62);
                                PasteFarbe(pos_y);
                            }
                        }
                }
                if ((Input3.ButtonUp(iTouch)) && (tmp_dist < tmp_max))
                {
                    if (hitpoint.y < PunktyKontrolne[PunktyKontrolne.Length - 1].transform.position.y)
                    {
                        if (malowanie_mode == MalowanieMode.Wzorki)
                        {
                            // Unlike the marker row, this index is not flipped from 32. The
                            // selected material's height and 2 are subtracted, and rows outside
                            // 0..31 are skipped by PasteTexture.
                            int pos_y = (int)((PunktyKontrolne[(PunktyKontrolne.Length - 1)].transform.position.y - hitpoint.y + 0.3f) / 6.0f * 32.0f * 1.02f);
							pos_y-=wybrany_material.Height;
							pos_y-=2;
							// The PasteMarker coroutine runs up to its first yield inside
							// StartCoroutine, so this flag already reflects this frame's
							// highlight.
							if (podswietlonyPasek)
								UpdateHistorieWzorkow(pos_y);	// <- before paste
                            PasteTexture(pos_y);

                        }
                        history_button_down = false;
                    }
                }
            }
            if (Input3.ButtonUp(iTouch))
            {
				OrderPreview.instance.UpdatePodobienswo();
                ClearMarker(true);
            }
        }
	}

	/// <summary>
	/// At most 11 snapshots are kept: when 11 are already stored, the oldest is dropped before the
	/// new one is added.
	/// </summary>
	void UpdateHistorieMalowania()
	{
        Color[] actualStateFarby = TeksturaKolorow.GetPixels();
		if(save.historia_farby.Count > 10)
		{
			save.historia_farby.RemoveAt(0);
		}
		save.historia_farby.Add(actualStateFarby);
		save.history_updated = false;
	}
	
	/// <summary>
	/// Snapshots the 32 slots by copying values into new entries, caps the list like the paint
	/// history, then records the pasted material in rows id_paska onward. Rows are clamped to
	/// 0..31, so overflow collapses onto an edge row; e.g. id_paska -1 with height 2 leaves row 0
	/// holding slice 1.
	/// </summary>
	void UpdateHistorieWzorkow(int id_paska)
	{
		if (Znaczek==null)
			return;
		
		PasekWzorkow[] actualState = new PasekWzorkow[32];
		for (int j=0; j!=32; j++)
		{
			actualState[j] = new PasekWzorkow();
			actualState[j].material_id = save.save_wzorkow[j].material_id;
			actualState[j].pasek_y = save.save_wzorkow[j].pasek_y;
			
		}
		if(save.historia_wzorkow.Count > 10)
		{
			save.historia_wzorkow.RemoveAt(0);
		}
		save.historia_wzorkow.Add(actualState);
		
		for(int i=0; i!=wybrany_material.Height; i++)
		{
			int nr_paska = Mathf.Clamp(id_paska + i, 0, 31);
			save.save_wzorkow[nr_paska].material_id = wybrany_material.id;
			save.save_wzorkow[nr_paska].pasek_y = i;
		}
		save.history_updated = false;
	}
	
	/// <summary>
	/// Takes the top-to-bottom span in paint rows and checks that many trailing entries of the
	/// pixel array. Returns true when each is grey (r=g=b) with r at most 0.05; a span of 0 returns
	/// true.
	/// </summary>
	public bool isWholeBlack()
	{
		int pos_y = (int)((PunktyKontrolne[(PunktyKontrolne.Length-1)].transform.position.y - PunktyKontrolne[0].transform.position.y) / 6.0f * 32.0f * 1.02f * 2);
		
		Color[] tmp = TeksturaKolorow.GetPixels();
		
		for(int i=tmp.Length-pos_y; i<tmp.Length; i++)
        {
			if (tmp[i].r!=tmp[i].g || tmp[i].g!=tmp[i].b)
				return false;
			if (tmp[i].r>0.05f)
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Each call moves the row 3% toward the paint colour, measured from column 0, and writes it to
	/// columns 0..7 of this row and the next, when the next is within 63. The remaining difference
	/// shrinks as 0.97^n, about halving after 23 frames.
	/// </summary>
	void PasteFarbe(int pos_y)
	{
		Color znaczek_from_buffer = TeksturaKolorow.GetPixel(0, pos_y);
		znaczek_from_buffer = Color.Lerp(znaczek_from_buffer, znaczek_data[0], 0.03f);
		TeksturaKolorow.SetPixel(0, pos_y, znaczek_from_buffer);
		TeksturaKolorow.SetPixel(1, pos_y, znaczek_from_buffer);
		TeksturaKolorow.SetPixel(2, pos_y, znaczek_from_buffer);
		TeksturaKolorow.SetPixel(3, pos_y, znaczek_from_buffer);
		TeksturaKolorow.SetPixel(4, pos_y, znaczek_from_buffer);
		TeksturaKolorow.SetPixel(5, pos_y, znaczek_from_buffer);
		TeksturaKolorow.SetPixel(6, pos_y, znaczek_from_buffer);
		TeksturaKolorow.SetPixel(7, pos_y, znaczek_from_buffer);
		
		if (pos_y+1<=63)
		{
			Color znaczek_from_buffer2 = TeksturaKolorow.GetPixel(0, pos_y+1);
			znaczek_from_buffer2 = Color.Lerp(znaczek_from_buffer2, znaczek_data[0], 0.03f);
			TeksturaKolorow.SetPixel(0, pos_y+1, znaczek_from_buffer2);
			TeksturaKolorow.SetPixel(1, pos_y+1, znaczek_from_buffer2);
			TeksturaKolorow.SetPixel(2, pos_y+1, znaczek_from_buffer2);
			TeksturaKolorow.SetPixel(3, pos_y+1, znaczek_from_buffer2);
			TeksturaKolorow.SetPixel(4, pos_y+1, znaczek_from_buffer2);
			TeksturaKolorow.SetPixel(5, pos_y+1, znaczek_from_buffer2);
			TeksturaKolorow.SetPixel(6, pos_y+1, znaczek_from_buffer2);
			TeksturaKolorow.SetPixel(7, pos_y+1, znaczek_from_buffer2);
		}
		TeksturaKolorow.Apply(false);
		BakeCamera.instance.Bake();
		
		bool isColor = false;
		// Colours are compared exactly, so only unblended paint colours are counted; at most three
		// are stored.
		for(int j=0; j < usedColorsNo; j++)
		{
			if(usedColors[j] == znaczek_data[0])
				isColor = true;
		}
		if(isColor==false)
		{
			if(usedColorsNo < 3)
				usedColors[usedColorsNo++] = znaczek_data[0];
			if(usedColorsNo == 3)
				used3DifferentColors = true;
			else
				used3DifferentColors = false;
		}
	}
	
	public void ClearMarker(bool apply = true)
	{
		if (empty_marker==null)
			return;
		for(int i=0; i != empty_marker.Length; i++)
			empty_marker[i] = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		TeksturaMarkera.SetPixels(empty_marker);
		if (apply)
			TeksturaMarkera.Apply(false);
	}
	
	/// <summary>
	/// Highlight brightness ping-pongs between 0.5 and 1.0 over a one-second cycle. It covers rows
	/// pos_y up to pos_y+height, capped at 32, with height 0 treated as 1, and sets
	/// podswietlonyPasek when at least one row is drawn. The upload waits for the end of the frame.
	/// </summary>
	IEnumerator PasteMarker(int pos_y, int height)
	{
		if (height==0)
			height = 1;
		
		float c = 0.5f +Mathf.PingPong(Time.time, 0.5f);
		Color marker;
		marker.r = c;
		marker.g = c;
		marker.b = c;
		marker.a = c;
		
		int wysokosc = Mathf.Clamp(pos_y + height, 0, 32);
		podswietlonyPasek = false;
		for(int i=pos_y; i!=wysokosc; i++)
		{
			podswietlonyPasek = true;
			TeksturaMarkera.SetPixel(0, i, marker);
			TeksturaMarkera.SetPixel(1, i, marker);
			TeksturaMarkera.SetPixel(2, i, marker);
			TeksturaMarkera.SetPixel(3, i, marker);
			TeksturaMarkera.SetPixel(4, i, marker);
			TeksturaMarkera.SetPixel(5, i, marker);
			TeksturaMarkera.SetPixel(6, i, marker);
			TeksturaMarkera.SetPixel(7, i, marker); 
		}
		yield return new WaitForEndOfFrame();
		TeksturaMarkera.Apply(false);
	}

	/// <summary>
	/// Spreads Znaczek over Height consecutive stripes, each showing one flipped slice. With Height
	/// 2, the first stripe gets offset 1.0 and scale -0.5, the second offset 0.5 and scale -0.5.
	/// Out-of-range rows still use up their slice.
	/// </summary>
	void PasteTexture(int pos_y)
	{
        float posX = 0;
        float posW = 1.0f/wybrany_material.Height; //scale
		for(int i=0; i != wybrany_material.Height; ++i)
        {
            if (pos_y >= 0 && pos_y <= 31)
            {
                Stripes[pos_y].material.SetTexture("_MainTex", Znaczek);
                Stripes[pos_y].material.SetTextureOffset("_MainTex", new Vector2(0.0f, 1.0f - posX));
                Stripes[pos_y].material.SetTextureScale("_MainTex", new Vector2(wybrany_material.TilingX, -posW));
            }
            ++pos_y;
            posX += posW;
        }
       
        BakeCamera.instance.Bake();
	}
	
	/// <summary>
	/// Pastes only slice pasek_y into one stripe; relies on wybrany_material having just been set
	/// by the caller through SetZnaczek.
	/// </summary>
	void PasteTexturePasek(int pos_y, int pasek_y)
	{
		float posX = 0;
        float posW = 1.0f/wybrany_material.Height; //scale
		
		posX += posW*pasek_y;
		
        if (pos_y >= 0 && pos_y <= 31)
        {
            Stripes[pos_y].material.SetTexture("_MainTex", Znaczek);
            Stripes[pos_y].material.SetTextureOffset("_MainTex", new Vector2(0.0f, 1.0f - posX));
            Stripes[pos_y].material.SetTextureScale("_MainTex", new Vector2(wybrany_material.TilingX, -posW));
        }
	}
	
	/// <summary>
	/// An empty slot (-1) is looked up as id 200. Version 0 saves shift the row down by one and
	/// invert the slice index: with height 3, slice 0 becomes 2. Stops if the lookup leaves no
	/// brush texture.
	/// </summary>
	public void MakeSaveWzorek(int pozycja_y, int material_id, int pasek_y)
	{
		if(material_id == -1)
			material_id = 200;
		Materialy tmp = Inventory.instance.getInventoryItemByID(material_id);
		SetZnaczek(Inventory.instance.getInventoryItemByID(material_id), false);
		if (Znaczek==null)
			return;
		int new_pos_y = pozycja_y;
		if(save.version == 0)
		{
			new_pos_y--;
			PasteTexturePasek(new_pos_y, (tmp.Height-pasek_y-1));
		}
		else
		{
			PasteTexturePasek(new_pos_y, pasek_y);
		}
	}

	/// <summary>
	/// The instant path rebuilds everything: clay texture, cleared stripes and paint, colour
	/// tracking, pattern slots and pattern history, and a new random shape. The animated path
	/// depends on the mode: shaping starts the Reset blend, while painting or no tool only clears
	/// the decoration and both histories. In demo mode it advances the demo shape instead.
	/// </summary>
	public void Reset( bool instant )
	{
		if(instant)
		{
			if (wybrana_glina == null)
			{
				wybrana_glina = Inventory.instance.DefaultGlina;
			}
			GlinaMaterial.GetComponent<Renderer>().material.SetTexture("_MainTex", Resources.Load("_brushes/" + wybrana_glina.TeksturaName, typeof(Texture2D)) as Texture2D);
			GlinaMaterial.GetComponent<Renderer>().material.SetTextureScale("_MainTex",Vector2.one);
			GlinaMaterial.GetComponent<Renderer>().material.mainTexture.mipMapBias = -1.0f;

			for(int i=0; i!=Stripes.Length; ++i)
				Stripes[i].material.SetTexture("_MainTex", null);
			FillTexture(TeksturaKolorow , ClearColor);	//ResetFarby
            usedColors = new Color[3];
            usedColorsNo = 0;
            if(save!=null)
			{
				for(int i=0; i!=32; ++i)
				{
					save.save_wzorkow[i].material_id = -1;
					save.save_wzorkow[i].pasek_y = 0;
				}
				save.historia_wzorkow.Clear();
			}
			makeRandomDzbanek(instant);
   			OrderPreview.instance.UpdatePodobienswo();
            BakeCamera.instance.Bake();
		}
		else
		{
			if(demo_mode==false)
			{
				if (tool_mode == ToolMode.Gniecenie)
				{
					tool_mode = ToolMode.Reset;
					reset_start_time = Time.time;
					makeRandomDzbanek(instant);
				}
				if (tool_mode == ToolMode.Malowanie || tool_mode == ToolMode.None)
				{
					for(int i=0; i!=Stripes.Length; ++i)
					Stripes[i].material.SetTexture("_MainTex", null);
					FillTexture(TeksturaKolorow , ClearColor);//ResetFarby
                    if (save != null)
					{
						for(int i=0; i!=32; ++i)
						{
							save.save_wzorkow[i].material_id = -1;
							save.save_wzorkow[i].pasek_y = 0;
						}
						save.historia_wzorkow.Clear();
						save.historia_farby.Clear();
                        BakeCamera.instance.Bake();
					}
				}
			}
            else
            {
                tool_mode = ToolMode.Demo;
                reset_start_time = Time.time;
                makeRandomDzbanekDemo(instant);
            }
                OrderPreview.instance.UpdatePodobienswo();
        }
    }

	int demo_ctrl_point;
	float prev_pick_distance;
	
	/// <summary>
	/// Height is 0.3±0.1, and each point gets x and z in 0.9..1.1 with y 1. Instant applies these
	/// directly; otherwise they only become targets for Update.
	/// </summary>
	void makeRandomDzbanek(bool instant)
	{
		reset_height_random = 0.3f + UnityEngine.Random.Range(-0.1f, 0.1f);
		if (instant)
		{
			height_control = reset_height_random;
			height_control_target = reset_height_random;
		}

		for(int i=0; i!=PunktyKontrolne.Length; ++i)
		{
            Vector3 new_scale = new Vector3(UnityEngine.Random.Range(0.9f, 1.1f), 1.0f, UnityEngine.Random.Range(0.9f, 1.1f));
    
            
			reset_scales_random[i] = new_scale;
			
			if (instant)
				PunktyKontrolne[i].localScale = new_scale;
		}
		
		UpdateHeight();
	}

    /// <summary>
    /// Re-randomises one point per call, cycling through the indices. The new x is 0.3..2.0, and z
    /// is x±0.2. The height target keeps its current value except on the call that handles the last
    /// index, which picks 0.3..0.9 and wraps the counter.
    /// </summary>
    void makeRandomDzbanekDemo(bool instant)
    {
        reset_height_random = height_control;
        int rnd_id = demo_ctrl_point;
        ++demo_ctrl_point;
        if (demo_ctrl_point == PunktyKontrolne.Length)
        {
            reset_height_random = 0.5f + UnityEngine.Random.Range(-0.2f, 0.4f);
            demo_ctrl_point = 0;
        }
        for (int i = 0; i != PunktyKontrolne.Length; ++i)
        {
            if (i == rnd_id)
            {
                Vector3 new_scale = new Vector3(UnityEngine.Random.Range(0.3f, 2.0f), 1.0f, 0.0f);
                new_scale.z = new_scale.x + UnityEngine.Random.Range(-0.2f, 0.2f);
                reset_scales_random[i] = new_scale;
            }
        }
        UpdateHeight();
    }

    public void ActivateMode(ToolMode new_mode)
	{
		tool_mode = new_mode;
	}
	
	/// <summary>
	/// Routes an inventory pick to clay while shaping, or to the brush while painting; other modes
	/// ignore it.
	/// </summary>
	public void onSelectorButton(Materialy selection)
	{
		if (tool_mode == ToolMode.Gniecenie)
			SetGlinka(selection);
		if (tool_mode == ToolMode.Malowanie)
			SetZnaczek(selection, true);
	}
	
	/// <summary>
	/// Ornament chosen through SetZnaczek or Load; ChangeMesh applies it.
	/// </summary>
	Materialy_Ornament new_ornament;
	
	/// <summary>
	/// Also flags the save as changed, and reinitialises SkinnedMesh so it picks up the new mesh
	/// and its Szew.
	/// </summary>
	public void SetMesh(Materialy_Ornament new_mesh)
	{
		save.history_updated = false;
		if(new_mesh != null)
		{
			MeshFilterDzbanka.sharedMesh = new_mesh.Mesh;
			SkinnedMesh.instance.Szew = new_mesh.GetSzew();
		}
		else
		{
			MeshFilterDzbanka.sharedMesh = MeshDefaultowy.Mesh;
			SkinnedMesh.instance.Szew = MeshDefaultowy.GetSzew();
		}
		SkinnedMesh.instance.Init();
	}
	/// <summary>
	/// Ignores null. Switching clay always shows the unfired look via Wypal(false).
	/// </summary>
	public void SetGlinka(Materialy nowa_glinka)
	{
		if (nowa_glinka == null)
			return;
		
		save.glinka_id = nowa_glinka.id;
		wybrana_glina = nowa_glinka;
		Wypal(false);
        BakeCamera.instance.Bake();
	}
    public void ClearMemory()
    {
    }
	/// <summary>
	/// An ornament only updates new_ornament, the saved ornament id and the wheel. Any other
	/// material becomes the brush, and its pixels are cached only for paint. Passing null clears
	/// the brush.
	/// </summary>
	public void SetZnaczek(Materialy nowy_znaczek, bool clear_memory)
	{
		if(nowy_znaczek != null)
		{
            if(nowy_znaczek.Kategoria == ShopCategory.Ornaments)
            {
                new_ornament = (Materialy_Ornament)nowy_znaczek.gameObject.GetComponent(typeof(Materialy_Ornament));
                save.ornament_id = nowy_znaczek.id;
                PotterWheel.instance.PodmienDzbanekOrnament();
            }
			else
			if (nowy_znaczek.Kategoria != ShopCategory.Ornaments)
			{
				this.wybrany_material = nowy_znaczek;
				Znaczek = Resources.Load("_brushes/" + nowy_znaczek.TeksturaName, typeof (Texture2D)) as Texture2D;
				if (nowy_znaczek.Farba==true)
					znaczek_data = Znaczek.GetPixels();
			}
			
			if(clear_memory)	ClearMemory();
		}
		else
		{
			wybrany_material = null;
		}
	}

	public void ChangeMesh()
	{
		SetMesh(new_ornament);
	}

	public DzbanekSave getSave()
	{
		return save;
	}

	/// <summary>
	/// Writes version 1, so MakeSaveWzorek uses the newer row layout on load. Each of the 32
	/// colours comes from column 0 of an even paint row (0, 2, ... 62). save.Skale must hold at
	/// least as many entries as there are control points.
	/// </summary>
	public void Save()
	{
		if (save!=null)
		{
			save.height = height_control;
			save.version = 1;

			save.save_farby = new Color[32];
			for(int i=0; i!=32; ++i)
				save.save_farby[i] = TeksturaKolorow.GetPixel(0,i*2);
			
			for(int i=0; i!=PunktyKontrolne.Length; ++i)
				save.Skale[i] = PunktyKontrolne[i].localScale;

            SaveGame.SetObject("TempDzban", save);
            PlayerPrefs.SetInt("QuitWasOK", 1);
        }
	}
	
	/// <summary>
	/// true gives the fired look: the baked texture, a bump map and a burned clay texture chosen by
	/// save.bump_id clamped to each list (bump 5 with three textures gives index 2), and the clay's
	/// specular. false restores the raw clay texture, unit tiling, ModelowanieBump and the captured
	/// default specular.
	/// </summary>
	public void Wypal(bool mode)
	{
		int tmp_bump = 0;
		if(save!=null)
			tmp_bump = save.bump_id;
		
		if (mode==true)	// pelne teksturowanie na podstawie farbowania
		{
			MeshZFreezowany.material.SetTexture("_MainTex", BakeCamera.instance.getBakedTexture());
			
			int currentBumpIndex = Mathf.Clamp(tmp_bump, 0, wybrana_glina.TeksturaBump.Length-1);
			MeshZFreezowany.material.SetTexture("_BumpMap", Resources.Load("_brushes/"+wybrana_glina.TeksturaBump[currentBumpIndex], typeof(Texture2D)) as Texture2D);
			
			int currentBurnedIndex = Mathf.Clamp(tmp_bump, 0, wybrana_glina.TeksturaBurnedName.Length-1);
			GlinaMaterial.GetComponent<Renderer>().material.SetTexture("_MainTex", Resources.Load("_brushes/" + wybrana_glina.TeksturaBurnedName[currentBurnedIndex], typeof(Texture2D)) as Texture2D);

			UpdateTextures();
			
			MeshZFreezowany.GetComponent<Renderer>().material.SetColor("_SpecColor", wybrana_glina.Specular);
			MeshZFreezowany.GetComponent<Renderer>().material.SetFloat("_Shininess", wybrana_glina.Shines);

            BakeCamera.instance.Bake();
		}
		else			// czyste lektowanie
		{
            MeshZFreezowany.GetComponent<Renderer>().material.SetTexture("_MainTex", Resources.Load("_brushes/"+wybrana_glina.TeksturaName, typeof (Texture2D)) as Texture2D);
			GlinaMaterial.GetComponent<Renderer>().material.mainTexture.mipMapBias = -1.0f;

            MeshZFreezowany.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.0f,0.0f));
            MeshZFreezowany.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(1.0f,1.0f));

            MeshZFreezowany.material.SetTexture("_BumpMap", ModelowanieBump);
            MeshZFreezowany.GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(0.0f,0.0f));
            MeshZFreezowany.GetComponent<Renderer>().material.SetTextureScale("_BumpMap", new Vector2(1.0f,1.0f));
			
            MeshZFreezowany.GetComponent<Renderer>().material.SetColor("_SpecColor", default_specular_color);
            MeshZFreezowany.GetComponent<Renderer>().material.SetFloat("_Shininess", default_specular_shines);
        }
    }
    public Texture2D ModelowanieBump;
    public Texture2D ModelowanieHmap;
    public GameObject GlinaMaterial;
    
	public Materialy wybrany_material;
	public Materialy wybrana_glina;
	
	/// <summary>
	/// Current pot state; Load replaces it, and Reset and the undo methods edit it in place.
	/// </summary>
	DzbanekSave save;
	
	/// <summary>
	/// Resets first so the previous decoration and pattern slots are cleared before the stored
	/// object replaces save. Restores clay (falling back to the default), mesh, scales, height and
	/// history. Only TempDzban can come back unfired, and only when the create state is not 2. A
	/// missing object yields a fresh default pot.
	/// </summary>
	public void Load(string name)
	{
		wybrana_glina = Inventory.instance.DefaultGlina;
		Reset(true);
		save = (DzbanekSave)SaveGame.GetObject(name, typeof(DzbanekSave));
        
		// Copies the raw stored string for the entry being loaded into "PrintShopPot".
		PlayerPrefs.SetString("PrintShopPot", PlayerPrefs.GetString(name));

        if (save!=null)
		{
			height_control = save.height;
			
			wybrana_glina = Inventory.instance.getInventoryItemByID(save.glinka_id);

			if(wybrana_glina == null)
			{
				wybrana_glina = Inventory.instance.DefaultGlina;
			}
			
			Materialy tmp = Inventory.instance.getInventoryItemByID(save.ornament_id);
			if(tmp != null)
            {
				Materialy_Ornament ornament = (Materialy_Ornament)tmp.gameObject.GetComponent(typeof(Materialy_Ornament));
				new_ornament = ornament;
				SetMesh(ornament);
			}
			else
			{
				SetMesh(null);
			}

			for(int i=0; i!=PunktyKontrolne.Length; ++i)
				PunktyKontrolne[i].localScale = save.Skale[i];

			height_control_target = height_control;
			UpdateHeight();
			
			SaveGame.instance.loadHistory(save);
			
			if (name=="TempDzban")
            {
                if(SaveGame.getCreateState() == 2)
    				Wypal(true);
                else
    				Wypal(false);
            }
			else
			Wypal(true);
		}
		else
		{
			save = new DzbanekSave();
			Reset(true);
			Wypal(false);
			
			GlinaMaterial.GetComponent<Renderer>().material.SetTexture("_MainTex", Resources.Load("_brushes/" + wybrana_glina.TeksturaName, typeof (Texture2D)) as Texture2D);
			GlinaMaterial.GetComponent<Renderer>().material.mainTexture.mipMapBias = -1.0f;
			
			SetMesh(null);
		}
		// Synced again because both branches can change height_control after the first sync.
		height_control_target = height_control;
		UpdateHeight();
		
		wybrany_material = null;
		ClearMarker(true);
        
        Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// Moves the target 0.5% of the way per call, so reaching a requested height takes many frames.
    /// </summary>
    public void HeightFix( float height )
    {
        height_control_target = Mathf.Lerp(height_control_target, height, 0.005f);
		UpdateHeight();
    }
    
    /// <summary>
    /// On resume, clears "isAlertPause" and moves "IapIconHack" from 1 to 2. On pause, saves unless
    /// the active menu sets NieZapisujDzbanka.
    /// </summary>
    void OnApplicationPause (bool aPause)
    {
        if (aPause==false)
        {
            PlayerPrefs.SetString("isAlertPause", String.Empty);
            
            if (PlayerPrefs.GetInt("IapIconHack", 0)==1)
                PlayerPrefs.SetInt("IapIconHack", 2);
        }
        
        if ((GameMenu.instance != null) && GameMenu.instance.AktywneMenu.NieZapisujDzbanka) return;
        if (aPause == true)
            Save();
    }
	
	/// <summary>
	/// One row buffer is written to every row, then uploaded once without rebuilding mipmaps.
	/// </summary>
	void FillTexture(Texture2D tex, Color col)
	{
		Color[] data = new Color[tex.width];
		for(int i=0; i!=tex.width; ++i)
			data[i] = col;
		
		for(int i=0; i!=tex.height; ++i)
			tex.SetPixels(0, i, tex.width, 1, data);
		
		tex.Apply(false);
	}
	
	public Color ClearColor;
	float demo_timer;
	/// <summary>
	/// Every 0.5 s calls Reset(false), which in demo mode moves on to the next demo point.
	/// </summary>
	void DemoMode()
	{
		if (demo_mode && Time.time > demo_timer+0.5f)
		{
			demo_timer = Time.time;
			Reset(false);
		}
	}
	
    DzbanekSave unDemo_save;
	float undemo_time;
	
	/// <summary>
	/// Turning on saves the current pot to TempDzban. Turning off reads it back as the target that
	/// the UnDemo branch of Update blends toward for 1.5 s.
	/// </summary>
	public void EnableDemoMode(bool onoff)
	{
		demo_mode = onoff;
		demo_timer = Time.time;
		
		if (onoff)
		{
			Save();
		}
		
		if (!onoff)
		{
			tool_mode = ToolMode.UnDemo;
			undemo_time = Time.time;
			
            unDemo_save = (DzbanekSave)SaveGame.GetObject("TempDzban", typeof(DzbanekSave));
        }
	}
	
	int bake_counter;

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so the index always falls within
    /// TeksturaBump.
    /// </summary>
    public void LosujBumpa()
    {
		if(save!=null)
			save.bump_id = UnityEngine.Random.Range(0, wybrana_glina.TeksturaBump.Length);
    }
    Color default_specular_color;
    float default_specular_shines;

	bool touch_on;
	bool touch_up;
	Vector3[] RR;
    int RR_index;
    float input_power;

	bool m_bUseParallax;
}
