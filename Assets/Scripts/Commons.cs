/*
 * Holds a GUI camera and mouse sound clips with pitch and volume settings, reached through a
 * static instance set in Awake.
 */
using UnityEngine;

public class Commons : MonoBehaviour {
	public static Commons instance;
	public Camera GUICamera;
	
	public AudioClip MouseOver;
	public AudioClip MousePush;
	public float MinPitch = 0.5f;
	public float MaxPitch = 1.5f;
	public float Volume = 1.0f;
	
	public float ClickMinPitch = 0.5f;
	public float ClickMaxPitch = 1.5f;
	public float ClickVolume = 1.0f;
	
	void Awake()
	{
		// If several Commons exist, the last one to wake overwrites this.
		instance = this;
	}
}
