using UnityEngine;

/// <summary>
/// Strona kolekcji: przycisk wysłania zamówionego dzbanka jest widoczny, gdy zamówienie czeka.
/// </summary>
public class CollectionPage : MonoBehaviour
{
	public bool comunity_login;
	public GameObject SellOrderedButton;

	void ActiveUpdate()
	{
		SellOrderedButton.SetActive(OrderPreview.instance.shouldBeActive());
	}

	void onWlotStart()
	{
		OrderPreview.instance.ActivateSendOrder();
	}
}
