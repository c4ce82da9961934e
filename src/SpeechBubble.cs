/*
 * Places a single speech bubble at a given local position and sizes its sliced sprite to the label
 * text plus padding. It shifts the sprite and label sideways so the bubble stays within screen
 * width.
 */
using UnityEngine;

public class SpeechBubble : MonoBehaviour {
	
	public static SpeechBubble instance;
	
	public Transform speechBubbleTransform; //from here vertecies should be calculated
	public UILabel speechLabel;
	public UISlicedSprite speechBubbleSprite;
		
	float xOffset;
	
	int bubbleSpriteYOffset = 40;
	
	int speechLabelYOffset = 80;
	
	
	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	public void SetSpeechBubble(Vector2 screenPosition, string text) {
		speechBubbleTransform.localPosition = screenPosition;
		speechLabel.text = text;		
		// The bubble covers the label's rendered size plus 40 units of width and 70 of height.
		speechBubbleSprite.transform.localScale = 
			(Vector3)Vector2.Scale(speechLabel.relativeSize, speechLabel.transform.localScale) + new Vector3(40,70);
		
		
		// The first correction shifts left by however far the right edge passes Screen.width, e.g.
		// x 900 with width 200 on a 960 screen gives -40. The second shifts right by however far
		// the left edge falls below zero, e.g. x 50 gives +50.
		float bubbleWidth = speechBubbleSprite.transform.localScale.x;
		
		//correct from left
		xOffset = -Mathf.Max(0, speechBubbleTransform.transform.localPosition.x + Mathf.Floor(bubbleWidth/2) - Screen.width);
		 
		//correct from right
		xOffset -= Mathf.Min(0, speechBubbleTransform.transform.localPosition.x - Mathf.Floor(bubbleWidth/2));	

		//apply positioning
		speechBubbleSprite.transform.localPosition = new Vector3(xOffset, bubbleSpriteYOffset);
		// The label sits at z -10 so it draws in front of the bubble sprite.
		speechLabel.transform.localPosition = new Vector3(xOffset, speechLabelYOffset, -10);
		
		speechBubbleTransform.gameObject.SetActiveRecursively(true);
	}
	
	public void HideSpeechBubble() {
		speechBubbleTransform.gameObject.SetActiveRecursively(false);
	}
}
