using UnityEngine;

[ExecuteInEditMode]
public class PageEditHelp : MonoBehaviour
{
	public bool Edit;
	// Use this for initialization
	void Awake () {
		transform.localPosition = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Runs in the editor only: Edit snaps the page to its parent, otherwise it sits 25 units
		// above.
		if(!Application.isPlaying)
		{
			if(Edit)
				transform.localPosition = Vector3.zero;
			else
				transform.localPosition = Vector3.up*(-100f+125);		
		}
	}
}
