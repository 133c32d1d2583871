using UnityEngine;

public class IconGlueMaster : MonoBehaviour
{
	/// <summary>
	/// This class has no behaviour of its own; it only holds this flag.
	/// </summary>
	public bool UpdateMe;
}
