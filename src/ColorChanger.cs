using UnityEngine;

/// <summary>
/// Applies its color to the sprite on its object each frame, so a script can fade it by setting color.a.
/// </summary>
public class ColorChanger : MonoBehaviour
{
	public Color color = Color.white;
	
	void Update()
	{
		GetComponent<UISprite>().color = color;
	}
}
