/*
 * Unlocks purchasable chapters when the shop reports a successful purchase, then refreshes every
 * chapter panel and logs the product to analytics. It shows a native alert when a purchase fails,
 * is cancelled, or a restore fails. Its handlers attach to the shop's static events in Start,
 * which also asks the shop to restore earlier transactions, and they detach in OnDestroy.
 */
using UnityEngine;

public class FreemiunChapterShop : MonoBehaviour {

	public static FreemiunChapterShop instance;
	public ChapterPanel[] chapterPanels;

	void Awake () {
		instance = this;
	}

	void Start () {
		Shop.onPurchaseSucceeded += OnPurchaseSucceeded;
		Shop.onPurchaseCancelled += OnPurchaseCancelled;
		Shop.onPurchaseFailed += OnPurchaseFailed;
		Shop.onTransactionRestoreFailed += OnRestorePurchaseFailed;
		//Auto restore purchases
		Shop.instance.RestoreTransactions ();
	}

	/// <summary>
	/// Static events would keep calling this object after it is destroyed, so each handler is
	/// removed here and the singleton reference is cleared.
	/// </summary>
	void OnDestroy () {
		instance = null;
		Shop.onPurchaseSucceeded -= OnPurchaseSucceeded;
		Shop.onPurchaseCancelled -= OnPurchaseCancelled;
		Shop.onPurchaseFailed -= OnPurchaseFailed;
		Shop.onTransactionRestoreFailed -= OnRestorePurchaseFailed;
	}

	void OnPurchaseSucceeded (string productID) {
		// Product IDs map to zero-based chapter indices, so "chapt1" unlocks chapters[0]; any ID
		// not listed here falls through and changes nothing.
		switch (productID) {
		case "chapt1":
			LevelDirector.instance.chapters[0].unlocked = true;
			// Panels are refreshed after the flag changes so that the lock state they display
			// matches the new value.
			foreach (ChapterPanel panel in chapterPanels) {
				panel.Refresh ();
			}
			FlurryAndroid.logEvent ("purchaseSucceeded", new System.Collections.Generic.Dictionary<string, string> {{"product", "chapter01"}}, false);
			break;
		case "chapt2":
			LevelDirector.instance.chapters[1].unlocked = true;
			foreach (ChapterPanel panel in chapterPanels) {
				panel.Refresh ();
			}
			FlurryAndroid.logEvent ("purchaseSucceeded", new System.Collections.Generic.Dictionary<string, string> {{"product", "chapter02"}}, false);
			break;
		case "chapt3":
			LevelDirector.instance.chapters[2].unlocked = true;
			foreach (ChapterPanel panel in chapterPanels) {
				panel.Refresh ();
			}
			FlurryAndroid.logEvent ("purchaseSucceeded", new System.Collections.Generic.Dictionary<string, string> {{"product", "chapter03"}}, false);
			break;
		case "chapt4":
			LevelDirector.instance.chapters[3].unlocked = true;
			foreach (ChapterPanel panel in chapterPanels) {
				panel.Refresh ();
			}
			FlurryAndroid.logEvent ("purchaseSucceeded", new System.Collections.Generic.Dictionary<string, string> {{"product", "chapter04"}}, false);
			break;
		case "chapt5":
			LevelDirector.instance.chapters[4].unlocked = true;
			foreach (ChapterPanel panel in chapterPanels) {
				panel.Refresh ();
			}
			FlurryAndroid.logEvent ("purchaseSucceeded", new System.Collections.Generic.Dictionary<string, string> {{"product", "chapter05"}}, false);
			break;
		case "chapt_all":
			for (int i = 1; i < 5; i++)
				LevelDirector.instance.chapters[i].unlocked = true;
			foreach (ChapterPanel panel in chapterPanels) {
				panel.Refresh ();
			}
			FlurryAndroid.logEvent ("purchaseSucceeded", new System.Collections.Generic.Dictionary<string, string> {{"product", "chapt_all"}}, false);
			break;
		}
	}

	void OnPurchaseFailed (string message) {
		// Each of these alert handlers passes the shop's message straight into an alert that has a
		// single Ok button.
		EtceteraAndroid.showAlert ("Purchase Failed", message, "Ok");
	}

	void OnPurchaseCancelled (string message) {
		EtceteraAndroid.showAlert ("Purchase Cancelled", message, "Ok");
	}

	void OnRestorePurchaseFailed (string message) {
		Debug.Log ("Restore Purchases Failed with message: " + message);
		EtceteraAndroid.showAlert ("Restore Purchases Failed", message, "Ok");
	}
}
