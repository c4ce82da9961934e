/*
 * Keeps the player's coin balance and a set of purchasable items, each persisting its count in
 * PlayerPrefs under its own name. Awake registers the instance and loads counts, and the
 * BuyWithCurrency overloads turn coins into item quantities.
 */
using UnityEngine;
using System.Linq;
using System;

public class Bank : MonoBehaviour {
	public enum AvailableCurrency {
		inApp,
		real
	}
	
	[System.Serializable]
	public class Item : Storable {
		public string description;
		public int price = 1;
		public AvailableCurrency currency;
		public string productID;
		
		public Item (string name, string description, int price, AvailableCurrency currency) : base(name){
			this.description = description;
			this.price = price;
			this.currency = currency;
		}
	}
	/// <summary>
	/// Count backed by a PlayerPrefs integer keyed by name; the constructor loads it with a default
	/// of 0, and each assignment writes it back.
	/// </summary>
	public class Storable {
		public string name;
		
		protected int _quantity;
		public int quantity {
			get {
				return _quantity;
			}
			set {
				_quantity = Mathf.Max(value, 0);

				PlayerPrefs.SetInt(name, value);
			}
		}
		
		public Storable (string name) {
			this.name = name;
			
			_quantity = PlayerPrefs.GetInt(name, 0);
		}
	}
	
	public static Bank instance;
	
	public Item[] items;
	
	[HideInInspector]
	public Storable currency;
	
	void Awake () {
		instance = this;
		
		currency = new Storable("coins");
		for(int i = 0; i < items.Length; i++) {
			items[i].quantity = PlayerPrefs.GetInt(items[i].name, 0);
		}	
	}
	
	public Item GetItem (string name) {
		return items.Where(item => item.name == name).FirstOrDefault();
	}
	
	public bool BuyWithCurrency (string buyItemName, int quantity) {
		Item buyItem = items.Where(item => item.name == buyItemName).FirstOrDefault();
		return BuyWithCurrency(buyItem, quantity);
	}

	public bool BuyWithCurrency (Item buyItem, int quantity) {
		// Succeeds only when total cost fits the balance; e.g. price 3 and quantity 2 cost 6, so
		// with 10 coins the item gains 2 and coins drop to 4.
		if(buyItem.price * quantity <= currency.quantity) {
			buyItem.quantity += quantity;
			currency.quantity = currency.quantity - (buyItem.price * quantity);
			Debug.Log("Player now has " + buyItem.quantity + " " + buyItem.name + "s");
			return true;
		} else {
			return false;
		}
	}
}
