/*
 * Drives one equip slot by looking up a bank item by name and showing its name and description.
 * Each time the equip menu is entered, it resets to unequipped and shows the equip label, or the
 * buy label if none are left. Toggling either equips or unequips the item through the game mode,
 * or opens the store when stock is empty.
 */
using UnityEngine;

public class EquipItem : MonoBehaviour
{
	public string itemName;
	
	private Bank.Item item;
	
	public UILabel equipLabel;
	public UILabel unequipLabel;
	public UILabel buyLabel;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel quantityLabel;
	
	public AudioClip equipSound;
	public AudioClip unequipSound;
	
	private bool equiped = false;
	
	void OnEnable()
	{
		this.item = Bank.instance.GetItem(this.itemName);
		this.nameLabel.text = this.item.name;
		this.descriptionLabel.text = this.item.description;
		
		// Subscribed after the item lookup because Refresh reads the item. OnDisable removes the
		// handler, so disabled slots are not refreshed.
		Menu.onEnterEquipMenu += Refresh;
	}
	
	void OnDisable()
	{
		Menu.onEnterEquipMenu -= Refresh;
	}
	
	void Refresh ()
	{
		this.equiped = false;
		this.quantityLabel.text = this.item.quantity + "\nLeft";
		
		// Zero or negative stock shows only the buy label, and a toggle then switches to the store
		// instead of equipping.
		if(this.item.quantity < 1)
		{
			this.buyLabel.enabled = true;
			this.equipLabel.enabled = this.unequipLabel.enabled = false;
		}
		else
		{
			this.equipLabel.enabled = true;
			this.unequipLabel.enabled = this.buyLabel.enabled = false;
		}
	}
	
	void ToggleEquipOrBuy()
	{
		if(this.item.quantity < 1)
		{
			Menu.instance.SwitchState(Menu.State.store);
			return;
		}
		
		if(this.equiped == false)
		{
			if(this.equipSound != null)
			{
				AudioRoot.instance.sfxSource.PlayOneShot(this.equipSound);
			}
			BaseGamemode.Equip(this.item);
			this.equiped = true;
			// While equipped, the label shows one fewer than item.quantity, so 3 reads "2\nLeft".
			// Unequipping shows the full count again.
			this.quantityLabel.text = (this.item.quantity - 1) + "\nLeft";
			this.unequipLabel.enabled = true;
			this.equipLabel.enabled = this.buyLabel.enabled = false;
		}
		else
		{
			if(this.unequipSound != null)
			{
				AudioRoot.instance.sfxSource.PlayOneShot(this.unequipSound);
			}
			BaseGamemode.Unequip(this.item);
			this.equiped = false;
			this.quantityLabel.text = this.item.quantity + "\nLeft";
			this.equipLabel.enabled = true;
			this.unequipLabel.enabled = this.buyLabel.enabled = false;
		}
	}
}
