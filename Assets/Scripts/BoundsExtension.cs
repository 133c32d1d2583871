/*
 * Returns a random point inside a Bounds box by sampling each axis independently between its min
 * and max.
 */
using UnityEngine;
public static class BoundsExtension {
	public static Vector3 RandomInside(this Bounds bound) {
		Vector3 result = Vector3.zero;
		
		result.x = Random.Range(bound.min.x, bound.max.x);
		result.y = Random.Range(bound.min.y, bound.max.y);
		result.z = Random.Range(bound.min.z, bound.max.z);
		
		return result;
	}
}
