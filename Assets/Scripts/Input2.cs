using UnityEngine;

/// <summary>
/// Mysz albo pierwszy dotyk, gdy jest.
/// </summary>
public static class Input2
{
	public static Vector3 mousePosition
	{
		// Any finger down makes touch 0 win over the mouse.
		get { return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition; }
	}

	public static bool GetMouseButton(int button)
	{
		if (Input.touchCount > 0)
			return Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled;
		return Input.GetMouseButton(button);
	}

	public static bool GetMouseButtonUp(int button)
	{
		if (Input.touchCount > 0)
			return Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled;
		return Input.GetMouseButtonUp(button);
	}
}
