/*
 * Wraps Android in-app billing for the rest of the game. Start stores the static instance,
 * initialises billing with the public key, and may restore past purchases. While enabled, it
 * listens to IABAndroidManager events and logs each one. It forwards successes, failures,
 * cancellations and restore failures through its own static events, carrying the product ID or
 * error text. PurchaseProduct and RestoreTransactions pass requests straight to IABAndroid.
 */
using UnityEngine;

public class Shop : MonoBehaviour
{
	public static Shop	instance;
	
	public delegate void PurchaseSucceededHandler( string productID );
    public static event PurchaseSucceededHandler onPurchaseSucceeded;
	
	public delegate void PurchaseFailedHandler( string error );
    public static event PurchaseFailedHandler onPurchaseFailed;
	
	public delegate void PurchaseCancelledHandler( string productID );
    public static event PurchaseCancelledHandler onPurchaseCancelled;
	
	public delegate void RestoreTransactionsFailedHandler( string error );
    public static event RestoreTransactionsFailedHandler onTransactionRestoreFailed;


	public string androidPublicKey;

	public bool autoRestoreTransactions_iOS;
	public bool autoRestoreTransactions_Android;
	
	void OnEnable()
	{
		// These are subscribed here and removed in OnDisable, so billing callbacks reach this
		// object only while it is enabled.
		IABAndroidManager.billingSupportedEvent += billingSupportedCallback;
		IABAndroidManager.purchaseSucceededEvent += purchaseSucceeded;
		IABAndroidManager.purchaseFailedEvent += purchaseFailed;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelled;
		IABAndroidManager.transactionsRestoredEvent += transactionsRestored;
		IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailed;
	}
	
	void OnDisable()
	{
		// Remove all event handlers
		IABAndroidManager.billingSupportedEvent -= billingSupportedCallback;
		IABAndroidManager.purchaseSucceededEvent -= purchaseSucceeded;
		IABAndroidManager.purchaseFailedEvent -= purchaseFailed;
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelled;
		IABAndroidManager.transactionsRestoredEvent -= transactionsRestored;
		IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailed;
	}

	void Start()
	{
		Shop.instance = this;

		//android
		IABAndroid.init( androidPublicKey );
		
		// When set, previous purchases are restored right after init, and their results arrive
		// through the handlers subscribed in OnEnable.
		if( autoRestoreTransactions_Android )
			IABAndroid.restoreTransactions();
	}
	
	private void billingSupportedCallback( bool _billingSupported )
	{
		Debug.Log( "billingSupported = " + _billingSupported );
	}
	
	public void RestoreTransactions()
	{
		IABAndroid.restoreTransactions();
	}
	
	public void PurchaseProduct( string productID )
	{
		IABAndroid.purchaseProduct( productID );
	}
	
	private void purchaseSucceeded( string productID )
	{
		Debug.Log( "purchased product: " + productID );
		onPurchaseSucceeded(productID);
	}

	private void purchaseFailed( string error )
	{
		Debug.Log( "purchase Failed: " + error );
		onPurchaseFailed(error);
	}
	
	private void purchaseCancelled( string productID )
	{
		Debug.Log( "purchase cancelled" );	
		onPurchaseCancelled(productID);
	}
	
	/// <summary>
	/// A successful restore is only logged; no Shop event is raised for it.
	/// </summary>
	private void transactionsRestored()
	{
		Debug.Log( "transactions restored" );	
	}
	
	private void transactionRestoreFailed( string error )
	{
		Debug.Log( "failed to restor transactions: " + error );
		onTransactionRestoreFailed(error);
	}
}
