/*
 * Checks that the vibration setting survives a restart and a rerun of IDTools2's static
 * initializer without reaching Android, and that random points in a flat Bounds stay inside it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests
{
	[Fact]
	public void TheVibrationSettingIsKeptAcrossAStartAndNothingReachesAndroid()
	{
		using Play p = new Play();
		IDTools2.VibrationEnabled = false;
		p.Restart();
		typeof(IDTools2).TypeInitializer.Invoke(null, null);
		Assert.False(IDTools2.VibrationEnabled);
		IDTools2.Vibrate(0.5f);
		Assert.False(IDTools2Android.checkPermission("android.permission.VIBRATE"));
		IDTools2.VibrationEnabled = true;
		Assert.Equal(1, PlayerPrefs.GetInt("VibrationEnabled"));
	}

	[Fact]
	public void RandomPointsFallInsideTheBoundsFacesIncluded()
	{
		// A size of 0 on z makes the box flat, so every point must have z equal to 3 exactly.
		Bounds box = new Bounds(new Vector3(1, 2, 3), new Vector3(2, 4, 0));
		Vector3[] points = Enumerable.Range(0, 200).Select(i => box.RandomInside()).ToArray();
		Assert.All(points, v =>
		{
			Assert.InRange(v.x, 0f, 2f);
			Assert.InRange(v.y, 0f, 4f);
			Assert.Equal(3f, v.z);
		});
		Assert.True(points.Select(v => v.x).Distinct().Count() > 100);
	}
}
