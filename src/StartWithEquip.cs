/*
 * After each scene load, waits a second and fades in. It then starts the pending level at once if
 * that level forbids inventory; otherwise it opens Equip and starts the level on confirm.
 */
using UnityEngine;
using System.Collections;

public class StartWithEquip : MonoBehaviour {
		
	IEnumerator OnLevelWasLoaded () {
		yield return new WaitForSeconds (1f);
		BlackOverlay.instance.FadeIn (1f);
		LevelDirector.Level level = GamemodeManager.instance.GetPendingLevel ();
		if (level != null && !level.canUseInventory) {
			GamemodeManager.instance.InitiatePendingGamemode ();
		} else {
			EquipUI.onConfirmEquip = () => {
				InGameUIManager.instance.SwitchState (string.Empty);
				GamemodeManager.instance.InitiatePendingGamemode ();
			};
			InGameUIManager.instance.SwitchState ("Equip");
		}
	}
	
}
