/*
 * Only holds references to one page's category selector and brush selector.
 */
using UnityEngine;

public class BrushSelectorPage : MonoBehaviour
{
	public MenuSelector CategorySelector;
	public MenuSelector BrushSelector;
}
