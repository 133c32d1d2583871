using UnityEngine;

/// <summary>
/// Empty handlers; onWlotEnd is reached by GalleryMenu's page broadcasts.
/// </summary>
public class PhotoShootFrame : MonoBehaviour 
{
    // Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}


    void RunPhotoShoot()
    {
    }

    void onWlotEnd()
    {
    }
}
