using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Dotknięcia tej klatki, a bez nich jedno dotknięcie zrobione z myszy.
/// </summary>
public static class Input3
{
	public static List<Touch> touches
	{
		get
		{
			List<Touch> lista = new List<Touch>(Input.touches);
			// A mouse touch is made only with no real touches and button 0 held or just released.
			if (lista.Count == 0 && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
			{
				Touch mysz = new Touch();
				mysz.position = Input.mousePosition;
				// Down is tested before Up, so a press and release in the same frame reads as
				// Began.
				mysz.phase = Input.GetMouseButtonDown(0) ? TouchPhase.Began : Input.GetMouseButtonUp(0) ? TouchPhase.Ended : TouchPhase.Moved;
				lista.Add(mysz);
			}
			return lista;
		}
	}

	public static bool Button(int touchIndex)
	{
		List<Touch> lista = touches;
		// Each call rebuilds the list, and an index past its end reads as not pressed.
		return touchIndex < lista.Count && lista[touchIndex].phase != TouchPhase.Ended && lista[touchIndex].phase != TouchPhase.Canceled;
	}

	public static bool ButtonUp(int touchIndex)
	{
		List<Touch> lista = touches;
		return touchIndex < lista.Count && (lista[touchIndex].phase == TouchPhase.Ended || lista[touchIndex].phase == TouchPhase.Canceled);
	}
}
