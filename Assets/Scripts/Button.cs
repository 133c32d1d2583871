using UnityEngine;

/// <summary>
/// Przycisk menu: dotknięcie, które zaczyna się i kończy na jego colliderze (kamera GUI), trafia
/// do HandleButton menu sceny.
/// </summary>
public class Button : MonoBehaviour
{
	public Buttons ButtonId;
	private bool wcisniety;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
			wcisniety = Trafiony();

		if (Input.GetMouseButtonUp(0))
		{
			if (wcisniety && Trafiony())
				Nacisnij();
			wcisniety = false;
		}
	}

	bool Trafiony()
	{
		RaycastHit hit;
		return GetComponent<Collider>().Raycast(Commons.instance.GUICamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity);
	}

	void Nacisnij()
	{
		if (GameMenu.instance)
			GameMenu.instance.HandleButton(ButtonId);
		else if (GalleryMenu.instance)
			GalleryMenu.instance.HandleButton(ButtonId);
		else if (PrintShopMenu.instance)
			PrintShopMenu.instance.HandleButton(ButtonId);
	}

	public void TurnOff()
	{
		gameObject.SetActive(false);
	}
}
