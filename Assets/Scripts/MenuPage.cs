using UnityEngine;

/// <summary>
/// This holds per-page settings only and has no behaviour.
/// </summary>
public class MenuPage : MonoBehaviour {
	public MenuState IdentyfikatorMenu;	
	public bool DzbanekCentrum;	// czy przenieść dzbanek na środek po lądowaniu
	public bool PrzeniesInstant; // czy przenieść natychmiast instant
	public bool NieZapisujDzbanka; // czy nie zapisywać dzbanka
}
