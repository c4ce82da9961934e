// The host's part (not the game): stands in for an NGUI button's message component. Tapping the
// button (the Player's "click PATH") sends its message, with its string argument if it has one, to
// its target, as the NGUI button of the original scene did; a button with two of them sends both.
using UnityEngine;

/// <summary>
/// A clickable button: its object has a collider; clicking sends message(argument) to target.
/// </summary>
public class Button : MonoBehaviour
{
	public GameObject target;
	public string message;
	public string argument;

	public void Click()
	{
		if(argument == null)
			target.SendMessage(message);
		else
			target.SendMessage(message, argument);
	}
}
