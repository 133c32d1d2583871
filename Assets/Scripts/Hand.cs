/*
 * Exposes the scene's instance and a shared touched flag.
 */
using UnityEngine;

public class Hand : MonoBehaviour
{
	public static Hand instance;

	public bool touched;

	void Awake()
	{
		instance = this;
	}
}
