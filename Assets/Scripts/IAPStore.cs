/*
 * Wraps the Billing plugin and subscribes to its purchase events while enabled. Each bought
 * product is marked in PlayerPrefs with an "IAP <id>" key set to 1. Item counts and ownership
 * checks read only that flag. A successful purchase stores the flag and then raises
 * onPurchaseSuccessful.
 */
using UnityEngine;
using System;

/// <summary>
/// Treści premium: przedmioty, ich zakup i przywracanie przez sklep z aplikacjami (Billing),
/// kupione przedmioty w PlayerPrefs.
/// </summary>
public class IAPStore : MonoBehaviour
{
	public static IAPStore singleton;
	public static event Action<string> onPurchaseSuccessful;

	public const string FacebookID = "pl.lorlarix.pottery.facebook";

	public IAPItem[] IAPItems;

	void Awake()
	{
		singleton = this;
	}

	void OnEnable()
	{
		// These handlers are attached in OnEnable and removed in OnDisable. A purchase reported
		// while the object is disabled does not set the flag.
		Billing.purchaseSucceededEvent += PurchaseSuccessful;
		Billing.purchaseFailedEvent += PurchaseFailed;
	}

	void OnDisable()
	{
		Billing.purchaseSucceededEvent -= PurchaseSuccessful;
		Billing.purchaseFailedEvent -= PurchaseFailed;
	}

	public bool isProductBought(string productId)
	{
		return PlayerPrefs.GetInt("IAP " + productId, 0) == 1;
	}

	public void PurchaseSuccessful(string productId)
	{
		PlayerPrefs.SetInt("IAP " + productId, 1);
		if (onPurchaseSuccessful != null)
			onPurchaseSuccessful(productId);
	}

	void PurchaseFailed(string productId, string error)
	{
		Debug.Log("purchase of " + productId + " failed: " + error);
	}

	public void BuyItem(int index)
	{
		Billing.purchaseProduct(IAPItems[index].ProductID);
	}

	public void restoreCompletedTransactions()
	{
		Billing.restoreTransactions();
	}

	// kupione według sklepu
	public void UpdateAllItems()
	{
		// This loop only sets flags and never clears them, so a product missing from the store's
		// inventory keeps any flag it already has.
		foreach (string productId in Billing.queryInventory())
			PlayerPrefs.SetInt("IAP " + productId, 1);
	}

	/// <summary>
	/// Counts unbought items whose Special flag matches a requested group. For example, (true,
	/// false) counts only the ordinary items.
	/// </summary>
	int Pozostale(bool zwykle, bool specjalne)
	{
		int ile = 0;
		foreach (IAPItem item in IAPItems)
			if (!isProductBought(item.ProductID) && (item.Special ? specjalne : zwykle))
				ile++;
		return ile;
	}

	public int itemsLeftToBuy() { return Pozostale(true, true); }
	public int normalItemsLeftToBuy() { return Pozostale(true, false); }
	public int specialItemsLeftToBuy() { return Pozostale(false, true); }

	public bool isFacebookItemBought()
	{
		return isProductBought(FacebookID);
	}

	/// <summary>
	/// Returns the configured Cena of the first matching item, or an empty string for an unknown
	/// id.
	/// </summary>
	public string GetPrice(string productId)
	{
		foreach (IAPItem item in IAPItems)
			if (item.ProductID == productId)
				return item.Cena;
		return string.Empty;
	}
}
