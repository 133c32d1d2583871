/*
 * Fetches a banner picture, a version number and a link, and shows the picture on this object's
 * material once all three have arrived. Clicking the banner opens the link. Awake picks the
 * _Android address set, or the _TEST set when test is on, and loads the last seen version from
 * PlayerPrefs. Start runs the three downloads as parallel coroutines, and each one calls
 * updateTextureAndLink when it finishes. The exclamation sign shows while the downloaded version
 * is higher than the stored one, and SetExclamation(false) stores that version as seen.
 */
using UnityEngine;
using System.Collections;
using System;

public class News : MonoBehaviour
{
	public static News instance;
	
	private WWW www;
	public Texture2D texture;
	public Texture2D defaultTextureFull;
	
	public int version;
	public string linkAddress;
	
	public bool test;
	
	public string PicAdress;
	public string VerAdress;
	public string LnkAdress;
	
	public string PicAdress_Android;
	public string VerAdress_Android;
	public string LnkAdress_Android;
	
	public string PicAdress_TEST;
	public string VerAdress_TEST;
	public string LnkAdress_TEST;
	public Camera camera;
	
	public GameObject ExclamationSign;
	
	// Use this for initialization
	void Awake () 
	{
		instance = this;
		
		version = PlayerPrefs.GetInt("NewsVersion", 0);
		
		PicAdress = PicAdress_Android;
		VerAdress = VerAdress_Android;
		LnkAdress = LnkAdress_Android;
		
		if (test == true)
		{
			PicAdress = PicAdress_TEST;
			VerAdress = VerAdress_TEST;
			LnkAdress = LnkAdress_TEST;
		}
	}
	
	void Start()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			// Without a connection there is no picture, so banner clicks stay disabled, and
			// version keeps the stored value.
			texture = null;
		}
		else
		{
			// -1 until the version download succeeds, so the picture cannot swap in before it.
			version = -1;
			StartCoroutine(DownloadPic());
			StartCoroutine(DownloadVer());
			StartCoroutine(DownloadLnk());
		}
		
		
		// This sets sharedMaterial, so the default picture goes on the material shared by every
		// renderer using it until updateTextureAndLink swaps in the download.
		GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", defaultTextureFull);
	}
	
	void Update()
	{
		
		if (Input.GetMouseButtonDown (0)) 
		{
			RaycastHit hit;
			hit = new RaycastHit();
			if (GetComponent<Collider>().Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				// Clicks do nothing until both the picture and the link have downloaded.
				if (texture != null)
				{
					if (linkAddress != null)
					{
						EvBtnBannerPressed(linkAddress);
					}
				}
			}
		}
	}

		
	void EvBtnBannerPressed(string m_strURL)
	{
			string appID = string.Empty;           
			// For app store links, the text from "/id" to the next "?" (or to the end) is taken as
			// an id, and the URL is opened only when that text does not parse as a number. Links
			// without "/id" are not opened at all. Any other URL opens directly.
			if (m_strURL.Contains("itunes.apple.com") || (m_strURL.Contains("itms:")))
			{
				int appIDStart = m_strURL.LastIndexOf("/id");
				int appIDEnd = m_strURL.IndexOf("?");
				
				int iAppIDLen = 0;
				
				if (appIDStart > 0)
				{
					if (appIDEnd > appIDStart)
					{
						iAppIDLen = appIDEnd - appIDStart;
					}
					else
					{
						iAppIDLen = m_strURL.Length - appIDStart;
					}
					
					if (iAppIDLen > 0)
					{
						string appIDTemp = m_strURL.Substring(appIDStart, iAppIDLen);
						appIDTemp.Replace("/id", string.Empty);
						
						long lAppIDTest;
						if (long.TryParse(appIDTemp, out lAppIDTest))
						{
							appID = appIDTemp;
						}                
					}
	
					if (appID == string.Empty)
					{
						Application.OpenURL(m_strURL);
					}          
				}
			}
			else
			{
				Application.OpenURL(m_strURL);
			}
	
	}
	
	IEnumerator DownloadPic() 
	{
		// Appending the current game time as a query value makes each request URL different.
		www = new WWW(PicAdress + "?dummy=" + Time.time);
		
		yield return www;
		if (www.error == null)
		{
			texture = www.texture;
		}
		else
		{
			texture = null;
			
			Debug.Log(www.error); 
		}
		
		www = null;
		updateTextureAndLink ();
		yield return null;
	}
	
	IEnumerator DownloadVer() 
	{
		WWW www = new WWW(VerAdress + "?dummy=" + Time.time);
		
		yield return www;
		if (www.error == null)
		{
			// Text that does not parse leaves version at -1.
			if (!int.TryParse(www.text, out version)) version = -1;
		}
		else
		{
			version = -1;
			
			Debug.Log(www.error); 
		}
		
		www = null;
		updateTextureAndLink ();
		yield return null;
	}

	IEnumerator DownloadLnk() 
	{
		WWW www = new WWW(LnkAdress + "?dummy=" + Time.time);
		
		yield return www;
		if (www.error == null)
		{
			linkAddress = www.text;
		}
		else
		{
			linkAddress = null;
			Debug.Log(www.error); 
		}
		
		
		www = null;
		updateTextureAndLink ();
		yield return null;
	}
	
	void updateTextureAndLink ()
	{
		// Each of the three downloads calls this when it finishes, and each call hides the sign
		// until all three have succeeded with a version newer than the one seen.
		ExclamationSign.GetComponent<Renderer>().enabled = false;
		
		if (texture != null && linkAddress != null && version > -1)
		{
			GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", texture);
			ExclamationSign.GetComponent<Renderer>().enabled = version > PlayerPrefs.GetInt("NewsVersion", 0);
		}
	}
	
	public void SetExclamation(bool aEnabled)
	{
		ExclamationSign.GetComponent<Renderer>().enabled = aEnabled;
		
		if (aEnabled == false)
		{
			// Storing the version marks it as seen, so updateTextureAndLink keeps the sign hidden
			// until a higher version is downloaded.
			PlayerPrefs.SetInt("NewsVersion", version);
		}
	}

	public void newsRed()
	{
		// Invoke finds the method by name, so renaming _newsRed breaks this 0.5 second delay.
		Invoke ("_newsRed", 0.5f);
	}

	public void _newsRed()
	{
		// A failed download leaves version at -1; skipping here keeps -1 out of PlayerPrefs.
		if (News.instance.version != -1)
		{
			News.instance.SetExclamation(false);
		}
	}
}
