/*
 * Shows and hides the equip panel with animations when the Enter and Exit messages arrive, and
 * raises a static event on entry.
 */
using UnityEngine;

public class EquipUI : MonoBehaviour {

	public static event System.Action onEnterEquipMenu;
	public static EquipUI instance;
	/// <summary>
	/// This is a single replaceable callback, not an event: each new assignment overwrites the last
	/// one, and Equip runs whichever was set most recently.
	/// </summary>
	public static System.Action onConfirmEquip;
	public UIPanel equipPanel;

	public void Equip () {
		onConfirmEquip ();
	}
	
	void Awake () {
		instance = this;
	}
	
	void Enter () {
		equipPanel.gameObject.SetActiveRecursively (true);
		if (onEnterEquipMenu != null)
			onEnterEquipMenu ();
		StartCoroutine (animation.Play ("EnterEquip", false, null));
	}

	void Exit () {
		StartCoroutine (animation.Play ("ExitEquip", false, null));
		// Deactivation waits for the length of the exit clip, so the animation finishes before the
		// panel disappears.
		this.DoAfterSeconds (animation["ExitEquip"].length, () => {
			equipPanel.gameObject.SetActiveRecursively (false);
		}, true);
	}

	void EnterStore () {
		InGameUIManager.instance.SwitchState ("Store");
	}
}
