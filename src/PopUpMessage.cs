/*
 * Shows a singleton popup that is either a one-button message or a two-button confirmation,
 * sharing one panel and label. Both kinds resize the window sprite to the label height plus 100
 * units. Message windows can pause the game with music and disable the HUD pause button.
 * Confirmation windows store cancel and confirm callbacks, which Cancel and Confirm run after
 * hiding the panel.
 */
using UnityEngine;

public class PopUpMessage : MonoBehaviour {
	
	public static PopUpMessage instance;

	public UIPanel messagePanel;
	
	public UILabel messageLabel;
	public UISlicedSprite messageWindowSprite;
	public Transform messageOkButtonTransform;
	public Transform messageOkButtonLocationTransform;
	bool windowPausedTheGame;
	
	public Transform confirmButtonTransform;
	public Transform cancelButtonTransform;

	public UILabel confirmLabel;
	public UILabel cancelLabel;
	
	System.Action onConfirm;
	System.Action onCancel;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public void ShowMessageWindow(string message, bool pauseGame) {
		messageLabel.text = message;
		
		// Height is the label's rendered height times its scale plus a 100-unit margin. For
		// example, a relativeSize.y of 3 at scale 20 gives 160.
		messageWindowSprite.transform.localScale = new Vector3(messageWindowSprite.transform.localScale.x, 
			messageLabel.relativeSize.y * messageLabel.transform.localScale.y + 100, messageWindowSprite.transform.localScale.z);
		
		messageOkButtonTransform.position = messageOkButtonLocationTransform.position;
		
		messagePanel.gameObject.SetActiveRecursively(true);
		messageOkButtonTransform.gameObject.SetActiveRecursively(true);
		confirmButtonTransform.gameObject.SetActiveRecursively(false);
		cancelButtonTransform.gameObject.SetActiveRecursively(false);
		
		// The assignment records whether this window paused the game, so HideMessageWindow only
		// unpauses a pause it caused.
		if (windowPausedTheGame = pauseGame ) {
			TimeManager.instance.gamePausedWithMusic = true ;
		}
		if(HUD.instance){
			HUD.instance.pauseEnabled = false;
		}
	}
	
	public void HideMessageWindow() {
		messageLabel.text = string.Empty;
		messagePanel.gameObject.SetActiveRecursively(false);
		
		if (windowPausedTheGame ) {
			TimeManager.instance.gamePausedWithMusic = false ;
		}
		if(HUD.instance){
			HUD.instance.pauseEnabled = true;
		}
	}
	
	/// <summary>
	/// This overload passes no cancel action, so Cancel then only hides the window.
	/// </summary>
	public void ShowConfirmationWindow(string message, string cancelString, string confirmString, System.Action confirmationAction) {
		ShowConfirmationWindow(message, cancelString, null, confirmString, confirmationAction);
	}
	
	public void ShowConfirmationWindow(string message, string cancelString, System.Action cancelAction, string confirmString, System.Action confirmationAction) {
		cancelLabel.text = cancelString;
		confirmLabel.text = confirmString;
		
		messageLabel.text = message;
		
		messageWindowSprite.transform.localScale = new Vector3(messageWindowSprite.transform.localScale.x, 
			messageLabel.relativeSize.y * messageLabel.transform.localScale.y + 100, messageWindowSprite.transform.localScale.z);

		// Both buttons move vertically onto the OK anchor's height and keep their own x and z.
		confirmButtonTransform.position = 
			new Vector3(confirmButtonTransform.position.x, 
			messageOkButtonLocationTransform.position.y,
			confirmButtonTransform.position.z);
		
		cancelButtonTransform.position = 
			new Vector3(cancelButtonTransform.position.x, 
			messageOkButtonLocationTransform.position.y,
			cancelButtonTransform.position.z);
		
		messagePanel.gameObject.SetActiveRecursively(true);
		messageOkButtonTransform.gameObject.SetActiveRecursively(false);
		confirmButtonTransform.gameObject.SetActiveRecursively(true);
		cancelButtonTransform.gameObject.SetActiveRecursively(true);
		
		// Each call overwrites both callbacks, so only the latest confirmation's actions run.
		onCancel = cancelAction;
		onConfirm = confirmationAction;
	}
	
	public void HideConfirmationWindow() {
		messageLabel.text = string.Empty;
		messagePanel.gameObject.SetActiveRecursively(false);
	}
	
	public void Cancel() {
		HideConfirmationWindow();
		if (onCancel != null) {
			onCancel();
		}
	}
	
	public void Confirm() {
		HideConfirmationWindow();
		onConfirm();
	}
	
}
