// Stand-in for Unity's player loop, plus the small host API (not Unity's) that a console host uses
// to register scenes, start, step frames in simulated time and inject input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the scripts: scene loads, lifecycle messages in Unity's order, coroutines, physics steps,
	/// end-of-frame destroys. A host drives it with RegisterScene, Start, Frame / Run, Touch and Key.
	/// </summary>
	public static partial class Engine
	{
		/// <summary>
		/// Simulated (unscaled) seconds per frame.
		/// </summary>
		public static float frameTime = 1f / 30;

		/// <summary>
		/// The PlayerPrefs file; read when first used or when set, written on each change. Null keeps
		/// them in memory.
		/// </summary>
		public static string prefsPath
		{
			get { return PlayerPrefs.path; }
			set { PlayerPrefs.path = value; PlayerPrefs.Load(); }
		}

		/// <summary>
		/// The folder Resources.LoadAll reads.
		/// </summary>
		public static string resourcesPath = AppContext.BaseDirectory + "Resources";

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Collider> colliders = new List<Collider>();
		internal static List<Animation> animations = new List<Animation>();
		internal static List<Camera> cameras = new List<Camera>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static int frameCount;
		internal static int pendingLevel = -1;

		static Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static List<MonoBehaviour> waking = new List<MonoBehaviour>();	// Awake deferred
		static int buildDepth;	// > 0 while a scene build runs
		static int scriptDepth;	// > 0 while the engine runs a frame or a script

		#region Host API

		/// <summary>
		/// Registers a scene built in code. While build runs, Awake / OnEnable of the components it
		/// adds wait until it returns; then they run in creation order.
		/// </summary>
		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		/// <summary>
		/// Marks go and its children as a prefab asset: no messages, not found, not destroyed by
		/// LoadLevel, never updated. Instantiate gives a live copy.
		/// </summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach(GameObject g in go.transform.Hierarchy())
				g.isPrefab = true;
			return go;
		}

		/// <summary>
		/// Loads that scene as the first one.
		/// </summary>
		public static void Start(int sceneIndex)
		{
			WakeDeferred();
			LoadLevel(sceneIndex, false, false);
		}

		/// <summary>
		/// Runs one frame of frameTime unscaled seconds.
		/// </summary>
		public static void Frame()
		{
			WakeDeferred();
			scriptDepth++;
			try
			{
				frameCount++;
				Time.realtime += frameTime;
				Time.frameDelta = frameTime * Time.timeScale;
				Time.now += Time.frameDelta;
				Input.NextFrame();

				RunStarts();
				while(Time.fixedDeltaTime > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.now + 1e-6f)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.inFixedStep = true;
					Broadcast("FixedUpdate");
					Time.inFixedStep = false;
					Physics.Step();
				}
				RunStarts();
				Broadcast("Update");
				ResumeCoroutines(false);
				foreach(Animation a in animations.ToArray())
				{
					if(!a.destroyed && a.enabled && !a.gameObject.isPrefab && a.gameObject.activeInHierarchy)
						a.Advance(Time.deltaTime);
				}
				Broadcast("LateUpdate");
				ResumeCoroutines(true);
				EndOfFrame();
			}
			finally
			{
				Time.inFixedStep = false;
				scriptDepth--;
			}
		}

		/// <summary>
		/// Runs frames until that many unscaled seconds have passed.
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / frameTime - 1e-4);
			for(int i = 0; i < frames; i++)
				Frame();
		}

		/// <summary>
		/// A touch at that screen point begins next frame (phase Began for one frame, then Ended).
		/// </summary>
		public static void Touch(Vector2 screenPoint)
		{
			Input.pendingTouches.Enqueue(screenPoint);
		}

		/// <summary>
		/// Input.GetKeyDown(key) is true during the next frame.
		/// </summary>
		public static void Key(KeyCode key)
		{
			Input.pendingKeys.Add(key);
		}

		public static void Seed(int seed)
		{
			Random.generator = new System.Random(seed);
		}

		/// <summary>
		/// Every live scene GameObject (no prefabs), in creation order.
		/// </summary>
		public static IEnumerable<GameObject> AllGameObjects()
		{
			foreach(GameObject go in objects.ToArray())
			{
				if(!go.destroyed && !go.isPrefab)
					yield return go;
			}
		}

		#endregion

		#region Scenes

		internal static bool HasScene(int index)
		{
			return scenes.ContainsKey(index);
		}

		internal static int SceneIndex(string name)
		{
			foreach(KeyValuePair<int, KeyValuePair<string, Action>> scene in scenes)
			{
				if(scene.Value.Key == name)
					return scene.Key;
			}
			return -1;
		}

		/// <summary>
		/// Builds a scene; unless additive, first destroys every scene object not kept with
		/// DontDestroyOnLoad, and afterwards sends OnLevelWasLoaded(index) if asked.
		/// </summary>
		internal static void LoadLevel(int index, bool additive, bool sendLevelWasLoaded)
		{
			if(!additive)
			{
				foreach(GameObject go in objects.ToArray())
				{
					if(!go.destroyed && !go.isPrefab && go.transform.parent == null && !go.dontDestroyOnLoad)
						DestroyNow(go);
				}
				Application.loadedLevel = index;
				Time.levelLoadTime = Time.now;
			}
			buildDepth++;
			try
			{
				scenes[index].Value();
			}
			catch(Exception e)
			{
				LogException(e);
			}
			finally
			{
				buildDepth--;
			}
			WakeDeferred();
			if(sendLevelWasLoaded)
			{
				foreach(MonoBehaviour script in behaviours.ToArray())
				{
					if(!script.destroyed && script.awake && script.gameObject.activeInHierarchy)
						Send(script, "OnLevelWasLoaded", index);
				}
			}
		}

		#endregion

		#region Lifecycle

		internal static bool Deferring { get { return buildDepth > 0 || scriptDepth == 0; } }

		internal static void ComponentAdded(Component c, bool wake)
		{
			if(c is Collider) colliders.Add((Collider)c);
			if(c is Animation) animations.Add((Animation)c);
			if(c is Camera) cameras.Add((Camera)c);
			MonoBehaviour script = c as MonoBehaviour;
			if(script == null)
				return;
			behaviours.Add(script);
			if(!wake)
				return;
			if(Deferring)
				waking.Add(script);
			else
				Wake(script);
		}

		/// <summary>
		/// Runs the Awake / OnEnable held back by a scene build or by host code outside a frame.
		/// </summary>
		static void WakeDeferred()
		{
			if(buildDepth > 0 || waking.Count == 0)
				return;
			MonoBehaviour[] list = waking.ToArray();
			waking.Clear();
			scriptDepth++;
			try
			{
				foreach(MonoBehaviour script in list)
					Wake(script);
			}
			finally
			{
				scriptDepth--;
			}
		}

		/// <summary>
		/// Awake (once, on an active object), then OnEnable if enabled.
		/// </summary>
		static void Wake(MonoBehaviour script)
		{
			if(script.destroyed || script.gameObject.isPrefab || !script.gameObject.activeInHierarchy)
				return;
			if(!script.awake)
			{
				script.awake = true;
				Send(script, "Awake", null);
			}
			UpdateEnabled(script);
		}

		/// <summary>
		/// Sends OnEnable / OnDisable when the script's enabled-and-active state has changed.
		/// </summary>
		internal static void UpdateEnabled(MonoBehaviour script)
		{
			if(!script.awake)
				return;
			bool live = !script.destroyed && script.enabled && !script.gameObject.isPrefab && script.gameObject.activeInHierarchy;
			if(live == script.live)
				return;
			script.live = live;
			Send(script, live ? "OnEnable" : "OnDisable", null);
		}

		/// <summary>
		/// After an activation change under go: Awake / OnEnable / OnDisable as needed, and coroutines
		/// of inactive objects stopped.
		/// </summary>
		internal static void RefreshHierarchy(GameObject go)
		{
			bool defer = Deferring;
			scriptDepth++;
			try
			{
				foreach(GameObject g in go.transform.Hierarchy())
				{
					bool active = g.activeInHierarchy;
					foreach(Component c in g.components.ToArray())
					{
						MonoBehaviour script = c as MonoBehaviour;
						if(script == null)
							continue;
						if(!active)
							StopCoroutines(script, null);
						if(script.awake)
							UpdateEnabled(script);
						else if(!defer)
							Wake(script);
					}
				}
			}
			finally
			{
				scriptDepth--;
			}
		}

		/// <summary>
		/// Awake / OnEnable at once for an instantiated copy.
		/// </summary>
		internal static void WakeHierarchy(GameObject go)
		{
			scriptDepth++;
			try
			{
				foreach(GameObject g in go.transform.Hierarchy())
				{
					foreach(Component c in g.components.ToArray())
					{
						if(c is MonoBehaviour)
							Wake((MonoBehaviour)c);
					}
				}
			}
			finally
			{
				scriptDepth--;
			}
		}

		static void RunStarts()
		{
			foreach(MonoBehaviour script in behaviours.ToArray())
			{
				if(script.live && !script.started && !script.destroyed)
				{
					script.started = true;
					Send(script, "Start", null);
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach(MonoBehaviour script in behaviours.ToArray())
			{
				if(script.live && script.started && !script.destroyed)
					Send(script, message, null);
			}
		}

		static void EndOfFrame()
		{
			for(int i = 0; i < destroyQueue.Count; i++)
			{
				if(destroyQueue[i].Value <= Time.now)
				{
					Object o = destroyQueue[i].Key;
					destroyQueue.RemoveAt(i--);
					DestroyNow(o);
				}
			}
			foreach(AsyncOperation load in loads.ToArray())
				load.Step();
			loads.RemoveAll(l => l.isDone);
			if(pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level, false, true);
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
			animations.RemoveAll(o => o.destroyed);
			cameras.RemoveAll(o => o.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		/// <summary>
		/// Destroys now: OnDisable, OnDestroy, coroutines stopped, then the object counts as null.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if(!Object.Alive(o))
				return;
			scriptDepth++;
			try
			{
				GameObject go = o as GameObject;
				if(go != null)
				{
					if(go.dying)
						return;
					List<GameObject> hierarchy = go.transform.Hierarchy();
					foreach(GameObject g in hierarchy)
						g.dying = true;
					foreach(GameObject g in hierarchy)
					{
						foreach(Component c in g.components.ToArray())
							Retire(c);
					}
					foreach(GameObject g in hierarchy)
						g.destroyed = true;
					go.transform.SetParent(null);
					return;
				}
				Component component = o as Component;
				if(component is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				if(component != null)
				{
					Retire(component);
					component.gameObject.components.RemoveAll(c => ReferenceEquals(c, component));
					return;
				}
				o.destroyed = true;
			}
			finally
			{
				scriptDepth--;
			}
		}

		static void Retire(Component c)
		{
			if(c.destroyed)
				return;
			MonoBehaviour script = c as MonoBehaviour;
			if(script != null)
			{
				if(script.live)
				{
					script.live = false;
					Send(script, "OnDisable", null);
				}
				if(script.awake)
					Send(script, "OnDestroy", null);
				StopCoroutines(script, null);
			}
			c.destroyed = true;
		}

		#endregion

		#region Messages

		/// <summary>
		/// A script method found by name (any visibility, the most derived class first).
		/// </summary>
		internal sealed class Message
		{
			public MethodInfo method;
			public int parameters;
		}

		static Dictionary<KeyValuePair<Type, string>, Message> messageCache = new Dictionary<KeyValuePair<Type, string>, Message>();

		internal static Message FindMessage(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			Message message;
			if(messageCache.TryGetValue(key, out message))
				return message;
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && message == null; t = t.BaseType)
			{
				foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int count = m.GetParameters().Length;
					if(m.Name == name && count <= 1 && !m.IsGenericMethodDefinition && (message == null || count < message.parameters))
						message = new Message { method = m, parameters = count };
				}
			}
			messageCache[key] = message;
			return message;
		}

		/// <summary>
		/// Calls the script's method of that name if it has one; an IEnumerator result runs as a
		/// coroutine; an exception is logged. False if there is no such method.
		/// </summary>
		internal static bool Send(MonoBehaviour script, string name, object value)
		{
			Message message = FindMessage(script.GetType(), name);
			if(message == null)
				return false;
			scriptDepth++;
			try
			{
				object result = message.method.Invoke(script, message.parameters == 0 ? null : new object[] { value });
				IEnumerator routine = result as IEnumerator;
				if(routine != null)
					StartCoroutine(script, routine, null);
			}
			catch(Exception e)
			{
				LogException(e);
			}
			finally
			{
				scriptDepth--;
			}
			return true;
		}

		/// <summary>
		/// GameObject.SendMessage: every script of an active object with a method of that name.
		/// </summary>
		internal static void SendMessage(GameObject go, string name, object value, bool requireReceiver = true)
		{
			if(go.destroyed || go.isPrefab || !go.activeInHierarchy)
				return;
			bool received = false;
			foreach(Component c in go.components.ToArray())
			{
				MonoBehaviour script = c as MonoBehaviour;
				if(script != null && !script.destroyed && Send(script, name, value))
					received = true;
			}
			if(!received && requireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		/// <summary>
		/// OnTriggerEnter / OnTriggerExit to the scripts of an active object (disabled ones too, as Unity does).
		/// </summary>
		internal static void SendTrigger(GameObject go, string name, Collider other)
		{
			if(go.destroyed || !go.activeInHierarchy)
				return;
			foreach(Component c in go.components.ToArray())
			{
				MonoBehaviour script = c as MonoBehaviour;
				if(script != null && script.awake && !script.destroyed)
					Send(script, name, other);
			}
		}

		internal static void LogException(Exception e)
		{
			while(e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Debug.errorCount++;
			Console.WriteLine("ERROR: " + e);
		}

		#endregion
	}
}
