/*
 * Keeps a static handle to four sound sources and, every frame, mutes each one that is set while
 * the saved sound setting is 0.
 */
using UnityEngine;

/// <summary>
/// Dźwięki gry; wyciszone, gdy SoundONOFF jest 0.
/// </summary>
public class Sounds : MonoBehaviour
{
	public static Sounds instance;

	public AudioSource PhotoShot;
	public AudioSource Sell;
	public AudioSource Sold;
	public AudioSource FireingStart;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		foreach (AudioSource zrodlo in new AudioSource[] { PhotoShot, Sell, Sold, FireingStart })
			if (zrodlo != null)
				zrodlo.mute = SaveGame.SoundONOFF == 0;
	}
}
