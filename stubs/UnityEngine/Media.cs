// Stand-in for Unity's audio, rendering and particle components: blank placeholders that keep what
// is set on them (clips, volume, pitch, materials, colours, render queues, uv) and draw or play
// nothing; a sound played is logged.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A sound: a name and a length in seconds.
	/// </summary>
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField]
		AudioClip clipValue;
		[SerializeField]
		float volumeValue = 1;
		[SerializeField]
		float pitchValue = 1;
		[SerializeField]
		bool looping;

		public AudioClip clip
		{
			get { return clipValue; }
			set { clipValue = value; }
		}

		public float volume
		{
			get { return volumeValue; }
			set { volumeValue = value; }
		}

		public float pitch
		{
			get { return pitchValue; }
			set { pitchValue = value; }
		}

		public bool loop
		{
			get { return looping; }
			set { looping = value; }
		}

		public void Play()
		{
			if(clipValue != null)
				Debug.Log("Audio: play " + clipValue.name);
		}

		public void Pause()
		{
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
			if(clip != null)
				Debug.Log("Audio: play " + clip.name);
		}
	}

	public sealed class Texture2D : Object
	{
	}

	/// <summary>
	/// A material: a main colour and other named colours, a render queue and a main texture.
	/// </summary>
	public sealed class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public int renderQueue;
		public Texture2D mainTexture;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			renderQueue = source.renderQueue;
			mainTexture = source.mainTexture;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>
		/// White until set.
		/// </summary>
		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}
	}

	/// <summary>
	/// Holds a material. Reading material gives this renderer its own copy of the shared one, as Unity does.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField]
		bool enabledSelf = true;
		[SerializeField]
		Material shared = new Material();
		bool ownMaterial;

		public bool enabled
		{
			get { return enabledSelf; }
			set { enabledSelf = value; }
		}

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; ownMaterial = false; }
		}

		public Material material
		{
			get
			{
				if(!ownMaterial)
				{
					shared = shared == null ? new Material() : new Material(shared);
					ownMaterial = true;
				}
				return shared;
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
		[SerializeField]
		float trailTime = 5;

		public float time
		{
			get { return trailTime; }
			set { trailTime = value; }
		}
	}

	public sealed class ParticleRenderer : Renderer
	{
	}

	public sealed class ParticleEmitter : Component
	{
		[SerializeField]
		bool enabledSelf = true;
		[SerializeField]
		bool emitting = true;

		public bool enabled
		{
			get { return enabledSelf; }
			set { enabledSelf = value; }
		}

		public bool emit
		{
			get { return emitting; }
			set { emitting = value; }
		}

		public void Emit(int count)
		{
		}
	}

	public sealed class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
	}

	/// <summary>
	/// Gives its own mesh.
	/// </summary>
	public sealed class MeshFilter : Component
	{
		Mesh meshValue;

		public Mesh mesh
		{
			get
			{
				if(meshValue == null)
					meshValue = new Mesh();
				return meshValue;
			}
		}
	}

	/// <summary>
	/// Editor drawing; nothing is drawn.
	/// </summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
