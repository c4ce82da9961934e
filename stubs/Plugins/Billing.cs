// Stand-in for the Prime31 Google Play billing plugin (IABAndroid, IABAndroidManager). It answers unpaid:
// a purchase fails, a restore finds nothing. Only a test's own call (IABAndroid.MarkPaidForTest) makes a product paid.
using System;
using System.Collections.Generic;

/// <summary>
/// The billing calls.
/// </summary>
public class IABAndroid
{
	static HashSet<string> paidForTest = new HashSet<string>();

	// For tests only: after it, purchaseProduct(productId) succeeds. Nothing in the game or the host calls it.
	public static void MarkPaidForTest(string productId)
	{
		paidForTest.Add(productId);
	}

	// billingSupportedEvent is not raised: the game only logs it.
	public static void init(string publicKey)
	{
	}

	public static void purchaseProduct(string productId)
	{
		if(paidForTest.Contains(productId)) IABAndroidManager.purchaseSucceededEvent?.Invoke(productId);
		else IABAndroidManager.purchaseFailedEvent?.Invoke("Billing is not available: " + productId + " was not bought");
	}

	public static void restoreTransactions()
	{
		IABAndroidManager.transactionsRestoredEvent?.Invoke();
	}
}

/// <summary>
/// The billing events (plain delegates, so the stand-in can raise them).
/// </summary>
public class IABAndroidManager
{
	public static Action<bool> billingSupportedEvent;
	public static Action<string> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<string> purchaseCancelledEvent;
	public static Action transactionsRestoredEvent;
	public static Action<string> transactionRestoreFailedEvent;
}
