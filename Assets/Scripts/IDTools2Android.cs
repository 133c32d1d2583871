/*
 * Passes vibration, cancel and permission calls to a Java plugin object on Android. The static
 * constructor gets Unity's current activity and asks the plugin class for an instance bound to it.
 * Each method does nothing unless running on Android with that instance obtained.
 */
using UnityEngine;

public class IDTools2Android
{
	private static AndroidJavaObject _playerActivity;
	private static AndroidJavaObject _Plugin;
	
	/// <summary>
	/// Runs once, before the first member is used. On other platforms both fields stay null.
	/// </summary>
	static IDTools2Android() {
		if( Application.platform == RuntimePlatform.Android ) {
			using( var unityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) ) {
				_playerActivity = unityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" );
			}
			
			using( var pluginClass = new AndroidJavaClass("pl.lorlarix.unity.tools2.Tools2Binding")) {
				_Plugin = pluginClass.CallStatic<AndroidJavaObject>( "instance", _playerActivity);
			}
		}
	}
	
	public static void vibrate(float fTime)
	{
		if( Application.platform == RuntimePlatform.Android && _Plugin != null) {
			_Plugin.Call("vibrate", fTime);
		}
	}

	public static void vibrate(long[] pattern, int repeat)
	{
		if( Application.platform == RuntimePlatform.Android && _Plugin != null) {
			_Plugin.Call("vibrate", pattern, repeat);
		}
	}

	public static void cancel()
	{
		if( Application.platform == RuntimePlatform.Android && _Plugin != null) {
			_Plugin.Call("cancel");
		}
	}

	public static bool checkPermission(string strPermission)
	{
		// Stays false off Android or when the plugin is missing, so callers can't tell that case
		// from a denied permission.
		bool bCheckPermission = false;

		if( Application.platform == RuntimePlatform.Android && _Plugin != null) {
			bCheckPermission = _Plugin.Call<bool>("checkPermission", strPermission);
		}

		return bCheckPermission;
	}

	public static void showRequestPermission(string strPermission)
	{
		if( Application.platform == RuntimePlatform.Android && _Plugin != null) {
			_Plugin.Call("showRequestPermission", strPermission);
		}
	}
}
