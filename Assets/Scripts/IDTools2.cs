using UnityEngine;

public class IDTools2
{
	#region Vibrate
	static bool m_bVibrationEnabled = true;
	public static bool VibrationEnabled
	{
		get { return m_bVibrationEnabled; }
		set {
			if(m_bVibrationEnabled != value) {
				m_bVibrationEnabled = value;
				PlayerPrefs.SetInt("VibrationEnabled", m_bVibrationEnabled ? 1 : 0);
			}
		}
	}

	static IDTools2()
	{
		m_bVibrationEnabled = PlayerPrefs.GetInt("VibrationEnabled", 1) == 0 ? false : true;
	}
	public static void Vibrate(float fTime)
	{
		if(m_bVibrationEnabled == false)
			return;
#if UNITY_ANDROID
		IDTools2Android.vibrate(fTime);
#endif
	}
	public static void Vibrate(long[] tPattern, int nRepeat = -1)
	{
		if(m_bVibrationEnabled == false)
			return;
#if UNITY_ANDROID
		if(tPattern != null && tPattern.Length > 0) {
			IDTools2Android.vibrate(tPattern, nRepeat);
		} else {
			Debug.LogWarning("Invalid Vibration pattern!");
		}
#endif
	}
	#endregion

}
