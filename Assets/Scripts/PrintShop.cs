/*
 * Packs the pot mesh (exported as OBJ text), the material text, a snapshot of the KolorX render
 * texture and a size-dependent logo into zip archives or form posts, then sends them to upload
 * endpoints or attaches them to an email. UploadModel, UploadTexture and UploadDesignWeb each
 * clear the progress text and use Invoke to reach a private method 0.5 s later, which starts a
 * coroutine. The zip coroutines fill model_zip or texture_zip and then start the matching upload
 * coroutine. UpdateSize sets print_scale, which every export and the checkout URL read. The upload
 * coroutines store the decoded reply in uploaded_pot_json, and GetPrice and GoToCheckout read its
 * "uuid" entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

public class PrintShop : MonoBehaviour {
	
	public MeshFilter mf;
	public TextAsset mtl;
	
	/// <summary>
	/// Snapshot of KolorX. Each capture destroys the previous texture before creating a new one, so
	/// only one copy is kept.
	/// </summary>
	private UnityEngine.Texture2D output;
	
	/// <summary>
	/// Zip bytes built by CreateModelZIP and sent by __UploadModel. MakeFullZip also writes it.
	/// </summary>
	private byte[] model_zip;
	/// <summary>
	/// Zip bytes built by CreateTextureZIP and sent by __UploadTexture.
	/// </summary>
	private byte[] texture_zip;
	/// <summary>
	/// Complete archive from MakeFullZip, written to a temporary file for the email attachment.
	/// </summary>
	private byte[] full_zip;
	
	public TextAsset sculpteo_config;
	
	public Texture2D PrintLogoSTexture;
	public Texture2D PrintLogoMTexture;
	public Texture2D PrintLogoLTexture;
	public Texture2D PrintLogoJajo;
	
	public GameObject Dzbanek;
	
	public TextMesh ProgressValue; 
	
	public Camera MaterialCamera;
	
	public RenderTexture KolorX;
	
	/// <summary>
	/// Start sets this to 1.0, and UpdateSize sets 0.5, 1.0 or 1.5. Logo choice compares it exactly
	/// against these three values, so any other value gives no logo.
	/// </summary>
	private float print_scale;
	
	/// <summary>
	/// When this is 1005, UpdateSize puts PrintLogoJajo on the pot at every size instead of the
	/// size logo.
	/// </summary>
	private int ornament_id;
	
	/// <summary>
	/// Set by GetPrice and cleared when _PriceLoader ends, so only one price request runs at a
	/// time.
	/// </summary>
	[HideInInspector]
	public bool price_loader = false;

	/// <summary>
	/// Each callback is invoked only when something has subscribed to it.
	/// </summary>
	public System.Action<string> onPriceRecived; 
	public System.Action onUploadModelSuccessful;
	public System.Action onUploadModelFailed;
	public System.Action onUploadTextureSuccessful;
	public System.Action onUploadTextureFailed;
	
	void Start()
	{	
		print_scale = 1.0f;
		ProgressValue.text = string.Empty;
	}
	
	public void SetOrnamentID( int id )
	{
		ornament_id = id;
	}
	
	/// <summary>
	/// Sizes 0, 1 and 2 set material slot 1 of Dzbanek to the S, M or L logo and set the scale to
	/// 0.5, 1.0 or 1.5. Any other size changes nothing.
	/// </summary>
	public void UpdateSize( int size )
	{
		if( size == 0 )
		{
			if( ornament_id != 1005 )
				Dzbanek.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", PrintLogoSTexture);
			else
				Dzbanek.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", PrintLogoJajo);
			print_scale = 0.5f;
		}
		if( size == 1 )
		{
			if( ornament_id != 1005 )
				Dzbanek.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", PrintLogoMTexture);
			else
				Dzbanek.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", PrintLogoJajo);
			print_scale = 1.0f;
		}
		if( size == 2 )
		{
			if( ornament_id != 1005 )
				Dzbanek.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", PrintLogoLTexture);
			else
				Dzbanek.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", PrintLogoJajo);
			
			print_scale = 1.5f;
		}
	}
	
	public void UploadDesignWeb()
	{
		print ("UploadDesignWeb");
		ProgressValue.text = string.Empty;
		// Invoke looks the method up by its name string, so renaming _UploadDesignWeb stops this
		// call without a compile error.
		Invoke( "_UploadDesignWeb", 0.5f );
	}
	
	public void UploadModel()
	{
		print ("UploadModel");
		ProgressValue.text = string.Empty;
		Invoke( "_UploadModel", 0.5f );
	}
	
	public void UploadTexture()
	{
		print ("UploadTexture");
		ProgressValue.text = string.Empty;
		Invoke( "_UploadTexture", 0.5f );
	}
	
	IEnumerator CreateModelZIP()
	{
		print ("CreateModelZIP");
		Prime31.EtceteraAndroid.showProgressDialog("Please wait", "It may take several minutes...");
		// These two end-of-frame waits let the progress dialog draw before the synchronous export
		// and compression that follow.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
        var encoding = new UTF8Encoding();
        MemoryStream ms = new MemoryStream();
		
		using (ZipOutputStream s = new ZipOutputStream(ms))
		{
			
			ZipEntry entry_model = new ZipEntry("design.obj");
			entry_model.DateTime = DateTime.Now;
			
			ZipEntry entry_material = new ZipEntry("design.mtl");
			entry_material.DateTime = DateTime.Now;
			s.PutNextEntry(entry_model);
			// Mesh scale is 1.83 times print_scale; for example, 1.5 gives 2.745.
			byte[] model = encoding.GetBytes( ObjExporter.MeshToString( mf, 1.83f * print_scale ) );
			s.Write(model, 0, model.Length);
			
			s.PutNextEntry(entry_material);
			byte[] material = encoding.GetBytes( mtl.text );
			s.Write( material, 0, material.Length );
			
			// Finish writes the zip central directory, so the memory stream holds a complete
			// archive before its bytes are copied out.
			s.Finish();
			
			model_zip = new byte[ms.Length];
			ms.Seek(0, SeekOrigin.Begin);
			ms.Read(model_zip, 0, (int)ms.Length);
           	s.Close();
        }
		Prime31.EtceteraAndroid.hideProgressDialog();
		// The upload starts only after the archive is in model_zip.
		StartCoroutine( __UploadModel() );
	}
	
	IEnumerator CreateTextureZIP()
	{
		Prime31.EtceteraAndroid.showProgressDialog("Please wait", "It may take several minutes...");
		
		ProgressValue.text = string.Empty;
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// ReadPixels reads from the active render texture, so KolorX must be active here. It is
		// reset to null afterward so later rendering is unaffected.
		RenderTexture.active = KolorX;
		Destroy(output);
		output = new Texture2D(KolorX.width, KolorX.height);
		output.ReadPixels(new Rect(0, 0, KolorX.width, KolorX.height), 0, 0);
		
		RenderTexture.active = null;
		
		var encoding = new UTF8Encoding();
        MemoryStream ms = new MemoryStream();
		
		using (ZipOutputStream s = new ZipOutputStream(ms))
		{
			ZipEntry entry_model = new ZipEntry("design.obj");
			entry_model.DateTime = DateTime.Now;
			
			ZipEntry entry_material = new ZipEntry("design.mtl");
			entry_material.DateTime = DateTime.Now;
			
			ZipEntry entry_texture = new ZipEntry("design.jpg");
			entry_texture.DateTime = DateTime.Now;
			
			ZipEntry entry_bottom = new ZipEntry("design_logo.jpg");
			entry_bottom.DateTime = DateTime.Now;
			
			s.PutNextEntry(entry_model);
			byte[] model = encoding.GetBytes( ObjExporter.MeshToString( mf, 1.83f * print_scale ) );
			s.Write(model, 0, model.Length);
			
			s.PutNextEntry(entry_material);
			byte[] material = encoding.GetBytes( mtl.text );
			s.Write( material, 0, material.Length );
			
			s.PutNextEntry(entry_texture);
			JPGEncoder jpeg = new JPGEncoder( output, 95 );
			jpeg.doEncoding();
			byte[] img = jpeg.GetBytes();
			s.Write(img,0,img.Length);
			
			// The logo entry is opened even when no scale matches, in which case it stays empty.
			s.PutNextEntry(entry_bottom);
			JPGEncoder jpeg2 = null;
			if( print_scale == 0.5f )
			{
				jpeg2 = new JPGEncoder( PrintLogoSTexture, 95 );
			}
			
			if( print_scale == 1.0f )
			{
				jpeg2 = new JPGEncoder( PrintLogoMTexture, 95 );
			}
			
			if( print_scale == 1.5f )
			{
				jpeg2 = new JPGEncoder( PrintLogoLTexture, 95 );
			}
			
			if( jpeg2 != null )
			{
				jpeg2.doEncoding();
				byte[] logo = jpeg2.GetBytes();
				s.Write(logo,0,logo.Length);
			}
			
			s.Finish();
			
			texture_zip = new byte[ms.Length];
			ms.Seek(0, SeekOrigin.Begin);
			ms.Read(texture_zip, 0, (int)ms.Length);
           	s.Close();
        }
		
		Prime31.EtceteraAndroid.hideProgressDialog();
		// Starts the upload only after texture_zip is filled.
		StartCoroutine( __UploadTexture() );
	}
	
	void _UploadModel()
	{
		print ("_UploadModel");
		StartCoroutine( CreateModelZIP() );
	}
	
	void _UploadTexture()
	{
		print ( "_UploadTexture" );
		StartCoroutine( CreateTextureZIP() );
	}
	
	void _UploadDesignWeb()
	{
		print ( "_UploadDesignWeb" );
		StartCoroutine( UploadWeb() );
	}
	
	/// <summary>
	/// Runs in a single frame and builds all four entries into full_zip. It then saves the archive
	/// under the temporary cache path and opens the Android email composer with that file attached.
	/// </summary>
	public void MakeFullZip()
	{
		Prime31.EtceteraAndroid.showProgressDialog("Please wait", "It may take several minutes...");
		
		ZipOutputStream s;
		MemoryStream ms = new MemoryStream();
        var encoding = new UTF8Encoding();
		
		RenderTexture.active = KolorX;
		Destroy(output);
		output = new Texture2D(KolorX.width, KolorX.height);
		output.ReadPixels(new Rect(0, 0, KolorX.width, KolorX.height), 0, 0);
		
		RenderTexture.active = null;
		
		using (s = new ZipOutputStream(ms))
		{
			ZipEntry entry_model = new ZipEntry("design.obj");
			entry_model.DateTime = DateTime.Now;
			
			ZipEntry entry_material = new ZipEntry("design.mtl");
			entry_material.DateTime = DateTime.Now;
			
			ZipEntry entry_texture = new ZipEntry("design.jpg");
			entry_texture.DateTime = DateTime.Now;
			
			ZipEntry entry_bottom = new ZipEntry("design_logo.jpg");
			entry_bottom.DateTime = DateTime.Now;
			
			s.PutNextEntry(entry_model);
			byte[] model = encoding.GetBytes( ObjExporter.MeshToString( mf, 1.83f * print_scale ) );
			s.Write(model, 0, model.Length);
			
			s.PutNextEntry(entry_material);
			byte[] material = encoding.GetBytes( mtl.text );
			s.Write( material, 0, material.Length );
			
			model_zip = new byte[ms.Length];
			ms.Seek(0, SeekOrigin.Begin);
			ms.Read(model_zip, 0, (int)ms.Length);
			
			s.PutNextEntry(entry_texture);
			JPGEncoder jpeg = new JPGEncoder( output, 95 );
			jpeg.doEncoding();
			byte[] img = jpeg.GetBytes();
			s.Write(img,0,img.Length);
			
			s.PutNextEntry(entry_bottom);
			JPGEncoder jpeg2 = null;
			if( print_scale == 0.5f )
			{
				jpeg2 = new JPGEncoder( PrintLogoSTexture, 95 );
			}
			
			if( print_scale == 1.0f )
			{
				jpeg2 = new JPGEncoder( PrintLogoMTexture, 95 );
			}
			
			if( print_scale == 1.5f )
			{
				jpeg2 = new JPGEncoder( PrintLogoLTexture, 95 );
			}
			
			if( jpeg2 != null )
			{
				jpeg2.doEncoding();
				byte[] logo = jpeg2.GetBytes();
				s.Write(logo,0,logo.Length);
			}
			
			s.Finish();
			
			full_zip = new byte[ms.Length];
			ms.Seek(0, SeekOrigin.Begin);
			ms.Read(full_zip, 0, (int)ms.Length);
           	s.Close();
        }
		
		string path = Application.temporaryCachePath + "/pottery.zip";
		File.WriteAllBytes( path, full_zip );
		
		Prime31.EtceteraAndroid.hideProgressDialog();
		Prime31.EtceteraAndroid.showEmailComposer(string.Empty, "Let's Create Pottery", string.Empty, false, path);
		
		Prime31.EtceteraAndroid.hideProgressDialog();
	}
	
	/// <summary>
	/// Posts the OBJ, material and both JPEGs as separate form fields rather than as a zip. If the
	/// decoded reply has a "uuid", it opens a gallery page for that id.
	/// </summary>
	IEnumerator UploadWeb()
	{
		print("UploadWeb" );
		
		OnBeginUpload();
		
		var encoding = new UTF8Encoding();
		WWWForm form = new WWWForm();
		
		form.AddField( "name", "www.claystudio.example" );
		form.AddField( "unit", "cm" );
		form.AddField( "materials", "color_plastic" );

		byte[] model = encoding.GetBytes( ObjExporter.MeshToString( mf, 1.83f * print_scale ) );
		byte[] material = encoding.GetBytes( mtl.text );

		RenderTexture.active = KolorX;
		Destroy(output);
		output = new Texture2D(KolorX.width, KolorX.height);
		output.ReadPixels(new Rect(0, 0, KolorX.width, KolorX.height), 0, 0);
		
		RenderTexture.active = null;
		
		JPGEncoder jpeg = new JPGEncoder( output, 95 );
		jpeg.doEncoding();
		byte[] img = jpeg.GetBytes();
		
		form.AddBinaryData("Material", material, "design.mtl");
		form.AddBinaryData("Obiekt", model, "design.obj" );
		form.AddBinaryData("Tekstura", img, "design.jpg" );

		JPGEncoder jpeg2 = null;
		if( print_scale == 0.5f )
		{
			jpeg2 = new JPGEncoder( PrintLogoSTexture, 95 );
		}
		
		if( print_scale == 1.0f )
		{
			jpeg2 = new JPGEncoder( PrintLogoMTexture, 95 );
		}
		
		if( print_scale == 1.5f )
		{
			jpeg2 = new JPGEncoder( PrintLogoLTexture, 95 );
		}
		
		if( jpeg2 != null )
		{
			jpeg2.doEncoding();
			byte[] logo = jpeg2.GetBytes();
			form.AddBinaryData("TeksturaLogo", logo, "design_logo.jpg");
		}
		
		string url = string.Empty;
		
		url = "http://www.claystudio.example/PotteryShop/upload_sculpteo.php";
		WWW w = new WWW( url, form );
		bool temp = false;
		
		while(!w.isDone){
			// Progress runs from 0 to 1 and is scaled to 0 to 99. Once it rounds to 99 (about
			// 0.995), the label switches to processing. The temp flag keeps it from being set
			// again on every frame.
			int val = Mathf.RoundToInt( w.uploadProgress * 99 );
			if( !temp && val >=  99) {
				PrintShopMenu.instance.UploadingText.text = "DATA PROCESSING...";
				temp = true;
			}
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();
		
		if( !string.IsNullOrEmpty( w.error )) { Debug.Log( "Error = " + w.error ); }
		
		if( !string.IsNullOrEmpty( w.text )) { Debug.Log( "Text = " + w.text ); }
		
		// Cleared first so that a uuid from an earlier upload is not reused when this request
		// fails.
		uploaded_pot_json = null;
		if( string.IsNullOrEmpty( w.error ) && !string.IsNullOrEmpty( w.text ))
		{
			uploaded_pot_json = (Hashtable) MiniJSON.jsonDecode(w.text);
		}
		
		if( uploaded_pot_json != null && uploaded_pot_json.ContainsKey( "uuid" ))
		{
			print ("Going to http://www.sculpteo.com/gallery/design/ext/" + uploaded_pot_json["uuid"]);
			Application.OpenURL("http://www.sculpteo.com/gallery/design/ext/" + uploaded_pot_json["uuid"]);
		}
		else
		{
			print ("no json no uid");
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Sends model_zip. A reply containing "errors" shows an alert and exits the menu. A reply
	/// containing "uuid" fires onUploadModelSuccessful and then asks for a price, but only when
	/// that callback is set. OnUploadSuccessful runs in every outcome.
	/// </summary>
	IEnumerator __UploadModel()
	{
		print ("__UploadModel");
		
		OnBeginUpload();
		
		WWWForm form = new WWWForm();
		
		form.AddField( "name", "Pot Geometry" );
		form.AddField( "unit", "cm" );
		form.AddField( "materials", "color_plastic" );
		
		form.AddBinaryData ("file", model_zip, "design_obj.zip");
		
		string url = string.Empty;

		url = "http://www.sculpteo.com/en/upload_design/a/3D/";

		// form.headers carries the multipart content type and boundary that match form.data. They
		// are copied into a new dictionary so the extra header can be added while the pair stays
		// consistent.
		var headers = new System.Collections.Generic.Dictionary<string, string> (form.headers);
		headers.Add("X-Requested-With", "XMLHttpRequest");
		WWW w = new WWW(url, form.data, headers);
		
		bool temp = false;
		
		while(!w.isDone){
			int val = Mathf.RoundToInt( w.uploadProgress * 99 );
			if( !temp && val >=  99) {
				PrintShopMenu.instance.UploadingText.text = "DATA PROCESSING...";
				temp = true;
			}
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();
		
		uploaded_pot_json = null;
		if( string.IsNullOrEmpty( w.error ) && !string.IsNullOrEmpty( w.text ))
		{
			uploaded_pot_json = (Hashtable) MiniJSON.jsonDecode(w.text);
			
			if( uploaded_pot_json != null && uploaded_pot_json.ContainsKey( "errors" ) )
			{
				Prime31.EtceteraAndroid.showAlert("Uploading", "Something went wrong!", "OK");
				PrintShopMenu.instance.ExitToGame();
			}
		}
		
		if( uploaded_pot_json != null && uploaded_pot_json.ContainsKey( "uuid" ))
		{
			if( onUploadModelSuccessful != null )
			{
				onUploadModelSuccessful();
				// Price is requested at scale 1.0 whatever print_scale is.
				GetPrice( 1.0f );
			}
		}
		
		else
		{
			if( onUploadModelFailed != null )
				onUploadModelFailed();
		}
		
		OnUploadSuccessful();
		
		yield return null;
	}
	
	IEnumerator __UploadTexture()
	{
		print ("__UploadTexture");
		
		OnBeginUpload();
		
		WWWForm form = new WWWForm();
		
		form.AddField( "name", "ClayStudio.example" );
		
		form.AddBinaryData ("file", texture_zip, "design_textured.zip");
		
		bool temp = false;
		string url = string.Empty;
		
		url = "http://www.sculpteo.com/en/upload_design/a/3D/";
		
		var headers = new System.Collections.Generic.Dictionary<string, string> (form.headers);
		headers.Add("X-Requested-With", "XMLHttpRequest");
		WWW w = new WWW(url, form.data, headers);
		
		// In this loop, progress is sampled before the frame wait and checked after it.
		while(!w.isDone){
			int val = Mathf.RoundToInt( w.uploadProgress * 99 );
			yield return new WaitForEndOfFrame();
			
			if( !temp && val >=  99) {
				PrintShopMenu.instance.UploadingText.text = "DATA PROCESSING...";
				temp = true;
			}
			
		}
		
		yield return new WaitForEndOfFrame();
		
		uploaded_pot_json = null;
		if( string.IsNullOrEmpty( w.error ) && !string.IsNullOrEmpty( w.text ))
		{
			uploaded_pot_json = (Hashtable) MiniJSON.jsonDecode(w.text);
			
			if( uploaded_pot_json != null && uploaded_pot_json.ContainsKey( "errors" ) )
			{
				Prime31.EtceteraAndroid.showAlert("Uploading", "Something went wrong!", "OK");
				PrintShopMenu.instance.ExitToGame();
			}
		}
		
		if( uploaded_pot_json != null && uploaded_pot_json.ContainsKey( "uuid" ))
		{
			if( onUploadTextureSuccessful != null )
			{
				onUploadTextureSuccessful();
				// Checkout opens only when onUploadTextureSuccessful has a subscriber, because the
				// call sits inside that check.
				GoToCheckout();
			}
		}
		else
		{
			if( onUploadTextureFailed != null )
				onUploadTextureFailed();
		}
		
		yield return null;
	}
	
	private void OnBeginUpload()
	{
		PrintShopMenu.instance.UploadingText.text = "UPLOADING...";
	}
	
	private void OnUploadSuccessful()
	{
		print ("OnUploadSuccessful");
	}
	
	/// <summary>
	/// Requires uploaded_pot_json to hold "uuid". Scale is formatted with one decimal using the
	/// invariant culture, so 1 becomes "1.0" and a comma separator never appears.
	/// </summary>
	public void GoToCheckout()
	{
		Application.OpenURL ("http://www.sculpteo.com/en/embed/redirect/" +  uploaded_pot_json["uuid"] + "?affiliate=pottery&click=cart&scale="+print_scale.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
	}
	
	public void GetPrice( float size )
	{
		if( !price_loader )
		{
			price_loader = true;
			// Started by name so that a float argument can be passed. The progress dialog shown
			// here is hidden in _PriceLoader.
			StartCoroutine( "_PriceLoader", size );
			Prime31.EtceteraAndroid.showProgressDialog("Please wait", "It may take several minutes...");
		}
	}
	
	IEnumerator _PriceLoader( float size )
	{
		WWWForm price_form = new WWWForm();
		price_form.AddField("uuid", uploaded_pot_json["uuid"].ToString());
		// Uses the default float formatting, so 1.0 is sent as "1", not as "1.0" as in
		// GoToCheckout.
		price_form.AddField("scale", size.ToString());
		
		string url = string.Empty;
		url = "http://www.sculpteo.com/en/api/design/3D/price_by_uuid/";
		
		WWW w = new WWW(url, price_form);
		
		// Yielding the WWW object suspends the coroutine until the request completes.
		yield return w;
		
		if( string.IsNullOrEmpty( w.error ) && onPriceRecived != null && !string.IsNullOrEmpty( w.text ))
		{
			onPriceRecived( w.text );
		}
		
		// Reached on success and on error alike, so a later GetPrice can run again.
		price_loader = false;
		Prime31.EtceteraAndroid.hideProgressDialog();
	}
	
	/// <summary>
	/// Last decoded upload reply, or null when the upload failed or returned no text.
	/// </summary>
	private Hashtable uploaded_pot_json;
};
