// Stand-in for Unity's Time (simulated steps, not the wall clock), Input (touches and keys that the
// host injects) and Screen (a 960 x 640 display).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Simulated time: each Engine.Frame adds Engine.frameTime unscaled seconds.
	/// </summary>
	public static class Time
	{
		internal static float now;			// scaled time
		internal static float frameDelta;	// scaled seconds of this frame
		internal static float realtime;		// unscaled time
		internal static float fixedTime;
		internal static float levelLoadTime;
		internal static bool inFixedStep;
		static float scale = 1;
		static float fixedDelta = 0.02f;

		/// <summary>
		/// Scaled seconds of this frame (fixedDeltaTime inside FixedUpdate).
		/// </summary>
		public static float deltaTime { get { return inFixedStep ? fixedDelta : frameDelta; } }

		public static float time { get { return now; } }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		public static float fixedDeltaTime
		{
			get { return fixedDelta; }
			set { fixedDelta = value; }
		}

		public static float realtimeSinceStartup { get { return realtime; } }

		public static float timeSinceLevelLoad { get { return now - levelLoadTime; } }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0,
		Ended = 3
	}

	public struct Touch
	{
		internal Vector2 touchPosition;
		internal TouchPhase touchPhase;

		public Vector2 position { get { return touchPosition; } }
		public TouchPhase phase { get { return touchPhase; } }
	}

	/// <summary>
	/// A touch from Engine.Touch is Began for one frame, then Ended for one frame; a key from
	/// Engine.Key is down for one frame.
	/// </summary>
	public static class Input
	{
		internal static Queue<Vector2> pendingTouches = new Queue<Vector2>();
		internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		internal static void NextFrame()
		{
			List<Touch> list = new List<Touch>();
			if(pendingTouches.Count > 0)
				list.Add(new Touch { touchPosition = pendingTouches.Dequeue(), touchPhase = TouchPhase.Began });
			foreach(Touch t in current)
			{
				if(t.touchPhase == TouchPhase.Began)
					list.Add(new Touch { touchPosition = t.touchPosition, touchPhase = TouchPhase.Ended });
			}
			current = list.ToArray();
			keysDown = pendingKeys;
			pendingKeys = new HashSet<KeyCode>();
		}

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static int touchCount { get { return current.Length; } }

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>
	/// The display: 960 x 640.
	/// </summary>
	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout { get; set; }
	}
}
