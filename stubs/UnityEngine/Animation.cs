// Stand-in for Unity's legacy Animation: named clips with settable lengths and events, and per-clip
// states that advance with scaled time; nothing is sampled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	/// <summary>
	/// A clip: a name and a length in seconds (set by whoever builds the scene).
	/// </summary>
	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		internal List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
		}
	}

	/// <summary>
	/// A message that a clip sends to its object when its time passes this time.
	/// </summary>
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	/// <summary>
	/// The play state of one clip of an Animation.
	/// </summary>
	public sealed class AnimationState
	{
		internal AnimationClip clip;
		internal bool playing;

		public int layer;
		public float speed = 1;
		public float time;
		public float weight;
		public WrapMode wrapMode;

		/// <summary>
		/// The clip's length; 0 for a clip the Animation was never given.
		/// </summary>
		public float length { get { return clip == null ? 0 : clip.length; } }

		/// <summary>
		/// Speed in clip lengths per second.
		/// </summary>
		public float normalizedSpeed
		{
			get { return length == 0 ? 0 : speed / length; }
			set { speed = value * length; }
		}

		internal bool Repeats { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }
	}

	/// <summary>
	/// Plays clips by name. A clip plays until its time reaches its length (looping, ping-pong and
	/// clamp-forever clips until stopped); Play does not rewind a clip that is playing, Stop does.
	/// </summary>
	public sealed class Animation : Behaviour
	{
		[SerializeField]
		List<AnimationClip> clips = new List<AnimationClip>();
		[SerializeField]
		List<string> clipNames = new List<string>();
		[SerializeField]
		WrapMode wrap;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>
		/// Adds a clip under that name; the first clip added is the one Play() plays.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			clipNames.Add(newName);
			AnimationState state;
			if(states.TryGetValue(newName, out state))
				state.clip = clip;
		}

		public WrapMode wrapMode
		{
			get { return wrap; }
			set
			{
				wrap = value;
				foreach(AnimationState state in states.Values)
					state.wrapMode = value;
			}
		}

		public AnimationState this[string name] { get { return State(name); } }

		AnimationState State(string name)
		{
			AnimationState state;
			if(!states.TryGetValue(name, out state))
			{
				int i = clipNames.IndexOf(name);
				state = new AnimationState { clip = i < 0 ? null : clips[i], wrapMode = wrap };
				states[name] = state;
			}
			return state;
		}

		public bool Play()
		{
			return clipNames.Count > 0 && Play(clipNames[0]);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = State(animation);
			if(state.clip == null)
				return false;
			foreach(AnimationState other in states.Values)
			{
				if(other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
					Stop(other);
			}
			state.playing = true;
			state.weight = 1;
			return true;
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		public void Blend(string animation)
		{
			Blend(animation, 1);
		}

		public void Blend(string animation, float targetWeight)
		{
			AnimationState state = State(animation);
			if(state.clip == null)
				return;
			state.playing = true;
			state.weight = targetWeight;
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			Blend(animation, targetWeight);
		}

		public void Stop()
		{
			foreach(AnimationState state in states.Values)
				Stop(state);
		}

		public void Stop(string name)
		{
			Stop(State(name));
		}

		static void Stop(AnimationState state)
		{
			state.playing = false;
			state.time = 0;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = State(name);
			return state.playing && (state.Repeats || state.time < state.length);
		}

		public void SyncLayer(int layer)
		{
		}

		/// <summary>
		/// Each frame: playing clips advance by deltaTime * speed; a clip that plays once stops at its end.
		/// </summary>
		internal void Advance(float deltaTime)
		{
			List<string> messages = new List<string>();
			foreach(AnimationState state in states.Values)
			{
				if(!state.playing)
					continue;
				float before = state.time;
				state.time += deltaTime * state.speed;
				foreach(AnimationEvent evt in state.clip.events)
				{
					if(state.length > 0 ? Mathf.Floor((state.time - evt.time) / state.length) > Mathf.Floor((before - evt.time) / state.length) : before <= evt.time && evt.time <= state.time)
						messages.Add(evt.functionName);
				}
				if(!state.Repeats && state.time >= state.length)
					Stop(state);
			}
			foreach(string message in messages)
				SendMessage(message);
		}
	}
}
