/*
 * Reports the current screen width and height in pixels, and their ratio, as floats.
 */
using UnityEngine;

public static class ScreenManager
{
	public static float Width { get { return Screen.width; } }
	public static float Height { get { return Screen.height; } }
	public static float Aspect { get { return Width / Height; } }
}
