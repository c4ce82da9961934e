/*
 * Grants each configured gift once per device and stores a PlayerPrefs key per version, so later
 * starts skip any gift already given.
 */
using UnityEngine;

public class GiftsForUpdates : MonoBehaviour {

	[System.Serializable]
	public class GiftForVersion {
		public string version;
		public string giftItemName;
		public int quantity;
		public bool isItInAppCurrency = true;
	}

	public GiftForVersion[] giftsForVersions;
	const string storagePrefix = "giftedForVersion_";

	void Start () {
		foreach (GiftForVersion gift in giftsForVersions) {
			// Two gifts with the same version share one key, so only the first of them in the
			// array is granted.
			if (!PlayerPrefs.HasKey (storagePrefix + gift.version)) {
				if (gift.isItInAppCurrency)
					Bank.instance.currency.quantity += gift.quantity;
				else
					Bank.instance.GetItem (gift.giftItemName).quantity += gift.quantity;
				PlayerPrefs.SetInt (storagePrefix + gift.version, 1);
			}
		}
	}
}
