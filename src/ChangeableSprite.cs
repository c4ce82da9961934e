/*
 * Shows a sprite on a quad mesh by swapping UVs between frames cut from an atlas, and plays named
 * animations over frame ranges. An animation waits timeSpacing before each run, then advances one
 * frame per UpdateAnimation call. On reaching the end, it loops, plays backwards or stops,
 * depending on its wrap mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ChangeableSprite : MonoBehaviour 
{
	[System.Serializable]
	public class uvFrame
	{
		/// <summary>
		/// The corner order is (x,y), (x+w,y), (x,y+h), (x+w,y+h), and the mesh's four vertices
		/// must follow that order.
		/// </summary>
		public Vector2[] uvs;
		public uvFrame(float x, float y, float width, float height)
		{
			uvs = new Vector2[4];
			uvs[0] = new Vector2(x, y);
			uvs[1] = new Vector2(x + width, y);
			uvs[2] = new Vector2(x , y + height);
			uvs[3] = new Vector2(x + width, y + height);
		}
	}
	
	public string partName = string.Empty;
	private int _currentFrame = 0;
	private SpriteAnimation _currentAnimation;
	private bool _animationStarted = false;
	
	private float spacingTimer = 0;
	private bool animationEnded = false;
	private bool playBackwards = false;
	
	private List<SpriteAnimation> animations;
	
	public int defaultFrame = 0;
	public uvFrame[] uvFrames;
	
	private Mesh mesh;
	
	public int currentFrame
	{
		get{return _currentFrame;}
		set
		{
			_currentFrame = value;
			
			// Setting the frame applies its UVs at once.
			SetUVRect(_currentFrame);
		}
	}
	
	public SpriteAnimation currentAnimation
	{
		get{return _currentAnimation;}
		set
		{
			_currentAnimation = value;
			// An unknown name reaches here as null, and reading startFrame from it throws.
			currentFrame = _currentAnimation.startFrame;
			animationStarted = false;
			animationEnded = false;
			spacingTimer = 0;
		}
	}
	
	public bool animationStarted
	{
		get{return _animationStarted;}
		set{
			_animationStarted = value;
			// Each start or stop refills the wait, so clearing the flag always puts a timeSpacing
			// pause before the next run.
			spacingTimer = currentAnimation.timeSpacing;
		}
	}
	
	void Awake()
	{
		if(partName == string.Empty)
		{
			// Falls back to the GameObject's name when partName is left empty.
			partName = gameObject.name;
		}
		
		animations = new List<SpriteAnimation>();
		
		mesh = gameObject.GetComponent<MeshFilter>().mesh;
	}
	
	void Start () 
	{
		// Frame 0 leaves the mesh's own UVs until an animation sets one.
		if(defaultFrame != 0)
		{
			SetUVRect(defaultFrame);
		}
	}
	
	public void AddNewAnimation(string name, int startFrame, int endFrame, float timeSpacing, WrapMode wrapMode)
	{
		animations.Add(new SpriteAnimation(name, startFrame, endFrame, timeSpacing, wrapMode));
	}
	
	// one still frame
	public void AddNewAnimation(string name, int frame)
	{
		AddNewAnimation(name, frame, frame);
	}
	
	// the frames from startFrame to endFrame, a frame each update, holding the last
	public void AddNewAnimation(string name, int startFrame, int endFrame)
	{
		AddNewAnimation(name, startFrame, endFrame, 0, WrapMode.ClampForever);
	}
	
	public void SetCurrentAnimation(string name)
	{
		currentAnimation = animations.Where(item => item.name == name).FirstOrDefault();
	}
	
	public void CreateUVRects(Vector2 atlasSize, Rect partRect, float uvFrameWidth, float uvFrameHeight, int frameCount, int columns)
	{
		uvFrames = new uvFrame[frameCount];
		for(int i = 0; i < frameCount; i ++)
		{	
			// Frames run row by row from the part's corner. i / columns is already integer
			// division, and the top-measured partRect.y is flipped to bottom-up UV. Example: part
			// at (256,0) in a 1024 atlas, frames 0.25 square, 2 columns, i = 3 gives x 0.5, y 0.5.
			float uvX = partRect.x / atlasSize.x + Mathf.Repeat(i, columns) * uvFrameWidth;
			float uvY = 1 - (partRect.y / atlasSize.y) - (uvFrameHeight + uvFrameHeight * Mathf.Floor(i/columns));
			uvFrames[i] = new uvFrame(uvX, uvY, uvFrameWidth, uvFrameHeight);
		}
	}
	
	private void SetUVRect(int frame)
	{
		if(uvFrames != null)
			mesh.uv = uvFrames[frame].uvs;
	}
	
	public void UpdateAnimation(float deltaTime)
	{
		if(currentAnimation == null || animationEnded)
			return;
		
		if(animationStarted)
		{
			if(playBackwards)
			{
				if(currentFrame > currentAnimation.startFrame)
					currentFrame--;
				else
				{
					animationStarted = false;
					playBackwards = false;
				}
			}
			else
			{
				// Loop example, frames 2 to 4: frame 2 shows during the wait, then 3, then 4, then
				// back to 2 with another wait.
				if(currentFrame < currentAnimation.endFrame)
					currentFrame++;
				else
				{
					if(currentAnimation.wrapMode == WrapMode.Loop)
					{
						animationStarted = false;
						currentFrame = currentAnimation.startFrame;
					}
					else if(currentAnimation.wrapMode == WrapMode.PingPong)
					{
						// Steps back down to startFrame, waits again, then plays forward.
						playBackwards = true;
					}
					// Wrap modes other than Loop, PingPong and ClampForever hold on endFrame
					// without ending.
					if(currentAnimation.wrapMode == WrapMode.ClampForever)
					{
						animationEnded = true;
					}
				}
			}
		}
		else
		{
			spacingTimer -= deltaTime;
			if(spacingTimer <= 0)
			{
				// Sets the field directly so the timer is not refilled; the first frame step comes
				// on the next call.
				_animationStarted = true;
			}
		}
	}
}
