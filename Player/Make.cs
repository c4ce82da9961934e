// The host's part (not the game): small builders that the Player's scene code uses to create objects
// as a scene file would hold them: plain objects, buttons, NGUI labels and sprites, sprite parts,
// and blank animation and audio clips.
using UnityEngine;

/// <summary>
/// Creates scene objects with the components a scene file would give them.
/// </summary>
public static class Make
{
	public static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// A button: an object with a collider that sends message(argument) to target when clicked.
	/// </summary>
	public static GameObject Button(string name, GameObject parent, GameObject target, string message, string argument = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		Button button = go.AddComponent<Button>();
		button.target = target;
		button.message = message;
		button.argument = argument;
		return go;
	}

	public static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	public static UISprite Sprite(string name, GameObject parent, string spriteName)
	{
		UISprite sprite = Obj(name, parent).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// Adds an Animation (if there is none) holding blank clips of the given length.
	/// </summary>
	public static Animation Clips(GameObject go, float length, params string[] names)
	{
		Animation animation = go.GetComponent<Animation>();
		if(animation == null)
			animation = go.AddComponent<Animation>();
		foreach(string name in names)
			animation.AddClip(new AnimationClip { name = name, length = length }, name);
		return animation;
	}

	/// <summary>
	/// Adds one blank clip that sends functionName to its object at each of the given times.
	/// </summary>
	public static void ClipWithEvents(GameObject go, string name, float length, string functionName, params float[] times)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		foreach(float time in times)
			clip.AddEvent(new AnimationEvent { time = time, functionName = functionName });
		Clips(go, length).AddClip(clip, name);
	}

	public static AudioClip Sound(string name, float length = 0.5f)
	{
		return new AudioClip { name = name, length = length };
	}

	public static AudioClip[] Sounds(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for(int i = 0; i < count; i++)
			clips[i] = Sound(name + " " + (i + 1));
		return clips;
	}

	/// <summary>
	/// A mesh with its material, as every drawn sprite in the world has.
	/// </summary>
	public static MeshRenderer Mesh(GameObject go)
	{
		go.AddComponent<MeshFilter>();
		return go.AddComponent<MeshRenderer>();
	}

	/// <summary>
	/// A named sprite part of a character (body_mc, eye_L_mc, ...) whose frames its animator changes.
	/// </summary>
	public static ChangeableSprite Part(GameObject parent, string name)
	{
		GameObject go = Obj(name, parent);
		Mesh(go);
		return go.AddComponent<ChangeableSprite>();
	}

	public static void Parts(GameObject parent, params string[] names)
	{
		foreach(string name in names)
			Part(parent, name);
	}
}
