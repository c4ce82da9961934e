// Stand-in for NGUI's widgets (panels, labels, sprites, sprite animations, swipe pages, color tweens):
// components that keep what is set on them (text, sprite name, color, alpha, fill) and draw nothing.
using UnityEngine;

/// <summary>
/// Shared part of the drawn widgets: a color whose a is the alpha.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

/// <summary>
/// A panel of widgets.
/// </summary>
public class UIPanel : MonoBehaviour
{
}

/// <summary>
/// A text label; its size is measured in characters (widest line) and lines.
/// </summary>
public class UILabel : UIWidget
{
	public string text = "";

	public Vector2 relativeSize
	{
		get
		{
			string[] lines = text.Split('\n');
			int widest = 0;
			foreach(string line in lines) widest = Mathf.Max(widest, line.Length);
			return new Vector2(widest, lines.Length);
		}
	}
}

/// <summary>
/// A sprite from an atlas, by name.
/// </summary>
public class UISprite : UIWidget
{
	public string spriteName;

	// Sizes the sprite to its art: there is no art here.
	public void MakePixelPerfect()
	{
	}
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}

/// <summary>
/// Flips a sprite through its frames.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
}

public class UISpriteAnimationExtended : UISpriteAnimation
{
	public bool playing;
}

/// <summary>
/// Turns swipes into page changes.
/// </summary>
public class UISwipePages : MonoBehaviour
{
}

/// <summary>
/// Tweens a widget's color while enabled.
/// </summary>
public class TweenColor : MonoBehaviour
{
}
