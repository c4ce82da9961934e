/*
 * Serializable data for one named sprite animation: a start and end frame, a time spacing and a
 * wrap mode, with no playback logic.
 */
using UnityEngine;

[System.Serializable]
public class SpriteAnimation
{
	public string name = string.Empty;
	
	public int startFrame = 0;
	public int endFrame = 0;
	
	public float timeSpacing;
	
	public WrapMode wrapMode = WrapMode.Once;
	
	public SpriteAnimation(string name, int startFrame, int endFrame, float timeSpacing, WrapMode wrapMode)
	{
		this.name = name;
		this.startFrame = startFrame;
		this.endFrame = endFrame;
		this.timeSpacing = timeSpacing;
		this.wrapMode = wrapMode;
	}
}
