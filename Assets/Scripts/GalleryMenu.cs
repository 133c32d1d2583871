/*
 * Runs the gallery scene. Start sets up the exit, album and share buttons from the "Gallery Mode"
 * preference, and HandleButton routes presses by menu_state. Pictures are captured through
 * PhotoShootCamera into PNG files for the collection, the device gallery or a share intent. Page
 * changes take three calls: SwithTo starts a fade animation and tells the old page to leave,
 * onWylotEnd moves the GUI camera and starts the new page, and onWlotEnd makes that page active.
 * Exit and photo paths fade or flash the screen, then load the "Pottery" scene.
 */
using UnityEngine;
using System.Collections;
using System.IO;

using Prime31;

public class GalleryMenu : MonoBehaviour 
{
    #region Menu
    [HideInInspector]
	public  eMenuPages selectedPage;
    #endregion    

	public static GalleryMenu instance;
    //Obiekty wizualne

    public Material[] FadeMaterials;
	public float Fade;

    //Menu//
    public MenuState menu_state;
    public MenuState next_menu_state;
	private bool menu_is_being_switched;

    //Menu addition

    public MenuPage ControlPage;
    public MenuPage PhotoFramePage;

    public MenuPage AktywneMenu;
    private MenuPage TargetMenu;


    public GameObject GUICameraHandler;
    public Camera GUICamera;

    public GameObject ExitButton;
    public GameObject PhotoAlbumButton;
    public GameObject PhotoShareButton;

    public Camera PhotoShootCamera;
    public GameObject ThePhoto;

    private bool ObligatoryPhoto;

    public GalleryScreenFader FlashFade;
    public Camera MainCamera;

    private Button button;
    private bool buttonPressed;
    private bool wait;

    int super_tutorial_step;

    public FastGUITextureC SuperTutorialTarget;

    IconGlueMaster[] GlueMasters;

    /// <summary>
    /// Keeps the newest instance as the singleton even when one already exists, and only logs the
    /// clash.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("Error:  Already an instance of a manager.  Should only be one",this);
        }
        instance = this;
        
		menu_is_being_switched = false;

        super_tutorial_step = PlayerPrefs.GetInt("SuperTutorialStep", 0);


        // Caches every IconGlueMaster so MoveGUICamera can switch all of them off and only the
        // target page's one on.
        Object[] gm = FindObjectsOfType(typeof(IconGlueMaster));
        GlueMasters = new IconGlueMaster[gm.Length];
        for (int i = 0; i != gm.Length; i++)
        {
            GlueMasters[i] = (IconGlueMaster)gm[i];
        }

        // Cleared on each scene load, so buttons respond again after returning to the gallery.
        zrobione = false;

        Shader.EnableKeyword("USE_LIGHT2_SPEC");
    }

    void Start()
    {
        Fade = 0;
        // Mode 0 hides the exit button, which also makes Update ignore Escape.
        if (PlayerPrefs.GetInt("Gallery Mode", 0) == 0)
        {
            ObligatoryPhoto = true;
            ExitButton.SetActiveRecursively(false);
        }



        float units_bought = 0;


        units_bought = 666;

        if (PlayerPrefs.GetInt("Gallery Mode", 0) == 1)
        {
            if (units_bought >= 6)
            {
                PhotoAlbumButton.SetActive(false);
                PhotoShareButton.SetActive(true);

            }
            else
            {
                PhotoAlbumButton.SetActive(true);
                PhotoShareButton.SetActive(false);
            }
        }
        else
        {
            PhotoAlbumButton.SetActive(false);
            PhotoShareButton.SetActiveRecursively(false);
        }

        // The flag is reset right after it is read, so the next visit uses mode 0 unless it is set
        // again.
        PlayerPrefs.SetInt("Gallery Mode", 0);




        next_menu_state = ControlPage.IdentyfikatorMenu;
        TargetMenu = ControlPage;
        GetComponent<Animation>().Play("Gallery Fade Out");
        MoveGUICamera(TargetMenu);

        FlashFade.FadeOut(0.4f);

    }

    void Update()
    {
        setFade(Fade);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (ExitButton.active)
            {
                HandleButton(Buttons.ExitGallery);
            }
        }

        if (super_tutorial_step == 5)
        {
            if (SuperTutorialTarget != null)
            {
                // sin(t*6)/2+0.5 swings between 0 and 1 roughly once every 1.05 seconds.
                SuperTutorialTarget.UpdateColors((Mathf.Sin(Time.time * 6)) / 2 + 0.5f);
            }
        }
    }

    void waitOver()
    {
        wait = false;
    }

    public void HandleButton(Buttons button_id)
    {
        // Once exit or a photo shot has begun, every later button is ignored until the scene
        // reloads.
        if(zrobione) return;

        switch (menu_state)
        {
            case MenuState.GalleryControl: HandleControlPage(button_id); break;
            case MenuState.GalleryPhotoFrame: HandlePhotoFrame(button_id); break;

        }
    }


    bool zrobione;
    void HandleControlPage(Buttons button_id)
    {
        if (button_id == Buttons.ExitGallery)
        {
            // Goes black at once. GotoCollection then waits another 0.5 s before loading, so the
            // scene changes after about 1 s.
            FlashFade.FadeIn(0);
            Invoke("GotoCollection", 0.5f);
            zrobione = true;
        }

        if (button_id == Buttons.TakePhoto)
        {
			Sounds.instance.PhotoShot.Play();
            
            if(SaveGame.instance && 
			   GameCenterObject.instance)
                {
				   // The achievement is only submitted when both the SaveGame and GameCenterObject
				   // singletons exist.
				   GameCenterObject.instance.SubmitAchievement("LCP_E02");
			   }
            
            // The flash ends by calling GotoCollection itself, so this path leaves the gallery
            // without any further input.
            FlashFade.Flash();
            MakePhoto();

            MainCamera.enabled = false;

            zrobione = true;
        }

        if (button_id == Buttons.TakePhoto2)
        {
			Sounds.instance.PhotoShot.Play();
            FlashFade.Flash();
			
			saveToPhotoAlbum();
            MainCamera.enabled = false;

            zrobione = true;
        }

        if (button_id == Buttons.SharePhoto)
        {
            StartCoroutine(sharePhoto());
        }

        if (button_id == Buttons.ChangeBackground)
        {
            Theme2.instance.nextTheme();
        }
    }

    void HandlePhotoFrame(Buttons button_id)
    {
        if (button_id == Buttons.AcceptPhoto)
        {
            FlashFade.FadeIn(0);
            GotoCollection();
        }

        if (button_id == Buttons.DiscardPhoto)
        {
            // Returns to the control page and re-enables the main camera that was switched off
            // when the photo was taken.
            SwithTo(ControlPage, false);
            MainCamera.enabled = true;
        }
    }


    public void GotoCollection()
    {
        PlayerPrefs.SetInt("Start In Collection", 1);
        
            Invoke("_GotoCollection",0.5f);
    }
    
	public void _GotoCollection()
	{
		// Turns off the global shader keyword that Awake enabled for this scene.
		Shader.DisableKeyword("USE_LIGHT2_SPEC");
	    
		Application.LoadLevel("Pottery");
	}

    //Przełączenie menu
    public void SwithTo(MenuPage next_menu, bool podmien)
    {
        menu_is_being_switched = true;
        next_menu_state = next_menu.IdentyfikatorMenu;

        TargetMenu = next_menu;


        // Stopping first restarts the fade animation even if an earlier one is still playing.
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play("Gallery Fade In");

        AktywneMenu.BroadcastMessage("onWylot", SendMessageOptions.DontRequireReceiver);
    }

    //Wylot zakończony
    public void onWylotEnd()
    {
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play("Gallery Fade Out");

        // The camera moves while the fade-out plays. AktywneMenu still points at the old page
        // here, so that page can be told its exit ended.
        MoveGUICamera(TargetMenu);
        AktywneMenu.BroadcastMessage("onWylotEnd", SendMessageOptions.DontRequireReceiver);
        TargetMenu.BroadcastMessage("onWlotStart", SendMessageOptions.DontRequireReceiver);
    }

    //Wlot zakończony
    public void onWlotEnd()
    {
        // Only here does the new page become active and menu_state change. Until then,
        // HandleButton keeps routing presses to the old page.
        AktywneMenu = TargetMenu;

        menu_is_being_switched = false;
        menu_state = AktywneMenu.IdentyfikatorMenu;

        AktywneMenu.BroadcastMessage("onWlotEnd", SendMessageOptions.DontRequireReceiver);
    }
 
	
	private void MoveGUICamera( MenuPage target)
	{
		// Every cached glue master is switched off first, so only the target page updates. The
		// target must carry an IconGlueMaster for the next line to work.
		if(Application.isPlaying)
		{
		    for (int i = 0; i != GlueMasters.Length; i++)
		    {
		        GlueMasters[i].UpdateMe = false;
		    }
		}
		
		target.GetComponent<IconGlueMaster>().UpdateMe = true;
        // Only x and y follow the page, so the GUI camera keeps its depth.
        Vector3 pos = GUICameraHandler.transform.position;
        pos.x = target.transform.position.x;
        pos.y = target.transform.position.y;
		GUICameraHandler.transform.position = pos;
	}
	


  #region FadeVisuals

	public void setFade(float fade)
	{
		Color col;
		
		// Writes the same alpha into every fade material's _Color and keeps its RGB.
		for(int i = 0; i != FadeMaterials.Length; i++)
		{
			col = FadeMaterials[i].GetColor("_Color");
			col.a = fade;
			FadeMaterials[i].SetColor("_Color", col);
		}
	}
    #endregion

    private void MakePhoto()
    {
        // A 256x256 target with a 24-bit depth buffer. ReadPixels copies from the active render
        // texture, so active is set after Render and cleared once the pixels are read.
        RenderTexture rt = RenderTexture.GetTemporary(256, 256, 24);

        PhotoShootCamera.targetTexture = rt;
        PhotoShootCamera.Render();


        string toStr = SaveGame.getSaveID().ToString();
        // The name comes from the "Gallery Dzban ID" preference. For example, id 3 writes
        // Dzban3.png under SaveGame.GetMasterPath(), replacing any existing file.
        string picToStr = "Dzban" + PlayerPrefs.GetInt("Gallery Dzban ID").ToString() + ".png";

        RenderTexture.active = rt;
        
        Texture2D image = new Texture2D(rt.width,rt.height, TextureFormat.RGB24,false);
        image.ReadPixels(new Rect(0,0,rt.width, rt.height),0,0);


        RenderTexture.active = null;

        PhotoShootCamera.targetTexture = null;

        // The captured texture is also shown on ThePhoto as its main texture.
        ThePhoto.GetComponent<Renderer>().material.SetTexture("_MainTex", image);
        RenderTexture.ReleaseTemporary(rt);

        byte[] bs = image.EncodeToPNG();
        
        FileStream file = new FileStream(SaveGame.GetMasterPath() + picToStr, FileMode.Create, FileAccess.ReadWrite);
           
        file.Write(bs, 0, bs.Length);
        file.Close();
        bs = null;
    }


	void saveToPhotoAlbum()
	{
		int PictureNr = PlayerPrefs.GetInt("PictureName",1);
		string fileName = "Pottery " + PictureNr.ToString() + ".png";
		int RTHeight = 512;
		// Width follows the screen aspect, so at 16:9 a height of 512 gives a width of 910.
		int RTWidth = Mathf.RoundToInt(RTHeight * ScreenManager.Aspect);

        //rozmiar
		RenderTexture rt = RenderTexture.GetTemporary(RTWidth, RTHeight, 24);

		PhotoShootCamera.targetTexture = rt;
		PhotoShootCamera.Render();

		RenderTexture.active = rt;

		Texture2D image = new Texture2D(rt.width,rt.height, TextureFormat.RGB24,false);
		image.ReadPixels(new Rect(0,0,rt.width, rt.height),0,0);
		
		RenderTexture.active = null;
		PhotoShootCamera.targetTexture = null;
		RenderTexture.ReleaseTemporary(rt);
		
		byte[] bs = image.EncodeToPNG();
		Destroy(image);
		
		string imagePath = SaveGame.GetMasterPath();
		
		if(!Directory.Exists(imagePath))
		{
			Directory.CreateDirectory(imagePath);
		}
		
		string folderPath = imagePath;
		
		imagePath = imagePath + "/" + fileName;

		// The counter advances before the file is written, so each capture gets a new number
		// starting from 1.
		PictureNr ++;
		PlayerPrefs.SetInt("PictureName",PictureNr);
		
		FileStream file = new FileStream(imagePath, FileMode.Create, FileAccess.ReadWrite);
		
		file.Write(bs, 0, bs.Length);
		file.Close();
		
		// The file exists only long enough to be copied into the device gallery, then it is
		// deleted.
		EtceteraAndroid.saveImageToGallery(imagePath,"Pottery");
		File.Delete(imagePath);
		
		EtceteraAndroid.showToast("Added to gallery.", true);
	}

    IEnumerator sharePhoto()
    {
        // Uses the same counter as saveToPhotoAlbum, so saved and shared pictures never share a
        // number.
        int PictureNr = PlayerPrefs.GetInt("PictureName",1);
        string fileName = "Pottery " + PictureNr.ToString() + ".png";
        PictureNr ++;
        PlayerPrefs.SetInt("PictureName",PictureNr);

        int RTHeight = 720;
        int RTWidth = Mathf.RoundToInt(RTHeight * ScreenManager.Aspect);

        //rozmiar
        RenderTexture rt = RenderTexture.GetTemporary (RTWidth, RTHeight,24);
        
        PhotoShootCamera.targetTexture = rt;
        PhotoShootCamera.Render ();
        
        RenderTexture.active = rt;
        
        Texture2D photolibrary = new Texture2D (rt.width, rt.height, TextureFormat.RGB24, false);
        photolibrary.ReadPixels (new Rect (0, 0, rt.width, rt.height), 0, 0);
        
        byte[] png = photolibrary.EncodeToPNG();
        Destroy(photolibrary);
        
        RenderTexture.active = null;
        PhotoShootCamera.targetTexture = null;
        RenderTexture.ReleaseTemporary(rt);

        // Unlike the album path, the share file goes to persistentDataPath and stays there until
        // the app resumes.
        string imagePath = Application.persistentDataPath;
        shared_image_path = imagePath + "/" + fileName;

        try
        {
            print("Save photo: " + shared_image_path);
            FileStream file = new FileStream(shared_image_path, FileMode.Create, FileAccess.ReadWrite);
            
            file.Write(png, 0, png.Length);
            file.Close();
		}
        catch (System.Exception e)
        {
            // A write failure is only logged. The wait below then runs its full length, and the
            // share is still attempted.
            print("sharePhoto exception: " + e.Message);
        }


        int frame = 0;
        int framesToWaitFor = 300;
        // Waits up to 300 frames, or 30 seconds' worth of frames when the target rate is above 15.
        // For example, 60 fps gives 1800 frames.
        if (Application.targetFrameRate > 15)
        {
            framesToWaitFor = 30 * Application.targetFrameRate;
        }
        while (!File.Exists(shared_image_path) && frame < framesToWaitFor)
        {
            yield return null;
            frame++;
        }
        print(frame + " - " + framesToWaitFor);

        EtceteraAndroid.shareWithNativeShareIntent("Look what I've designed with this cool app \"Let's Create! Pottery\" http://www.studio.example/our-products/show/product/21-Lets-Create-Pottery", "Let's Create! Pottery", "Let's Create! Pottery", shared_image_path);

        string[] excludedActivityTypes = new string[] {
            "com.apple.UIKit.activity.Print",
            "com.apple.UIKit.activity.CopyToPasteboard",
            "com.apple.UIKit.activity.AssignToContact"
        };
    }

    string shared_image_path = string.Empty;
    void OnApplicationPause(bool pause)
    {
        // When the app resumes, for example after the share sheet closes, the shared file is
        // deleted 0.5 s later if it exists.
        if (!pause)
        {
            Invoke("_CleanShare", 0.5f);
        }

    }

    void _CleanShare()
    {
        if (File.Exists(shared_image_path))
        {
            print("FILE DELETED!!");
            File.Delete(shared_image_path);
        }
    }
}
