// Stand-in for the app store's billing plug-in (no store is reached). Every purchase answers
// unpaid and a restore finds nothing. Only a test's own call to ReportPurchase makes it report a
// paid purchase, as the store would after a real payment.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Billing
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseFailedEvent;
	static readonly List<string> paid = new List<string>();

	public static void purchaseProduct(string productId)
	{
		Debug.Log("[Billing] purchase " + productId + ": unpaid");
		if (purchaseFailedEvent != null) purchaseFailedEvent(productId, "unpaid");
	}

	public static void restoreTransactions() { Debug.Log("[Billing] restore: nothing restored"); }

	/// <summary>The products the store has seen paid for.</summary>
	public static string[] queryInventory() { return paid.ToArray(); }

	public static void ReportPurchase(string productId)
	{
		paid.Add(productId);
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(productId);
	}

	public static void Reset() { paid.Clear(); }
}
