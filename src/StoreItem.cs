using UnityEngine;

/// <summary>
/// One row in the store: buys one of its item with coins and shows the balance that is left.
/// </summary>
public class StoreItem : MonoBehaviour
{
	public string itemName;
	
	public UILabel priceLabel;
	
	void OnEnable()
	{
		// Price is read on each enable, as EquipItem reads its item.
		this.priceLabel.text = string.Empty + Bank.instance.GetItem(this.itemName).price;
	}
	
	/// <summary>
	/// Not called from this file; sent by the row's button. When the bank refuses (too few coins)
	/// nothing changes.
	/// </summary>
	void Buy()
	{
		if(Bank.instance.BuyWithCurrency(this.itemName, 1))
		{
			Menu.instance.coinsLabel.text = string.Empty + Bank.instance.currency.quantity;
		}
	}
}
