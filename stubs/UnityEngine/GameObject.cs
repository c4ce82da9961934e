// Stand-in for Unity's GameObject: components, tag, layer, activation (Unity 4's `active` and
// SetActiveRecursively), SendMessage (with or without a receiver required), and the static Find /
// FindWithTag lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A scene object: a Transform and other components.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool isPrefab;
		internal bool dontDestroyOnLoad;
		internal bool dying;		// DestroyNow has begun
		string objectTag = "Untagged";

		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent(typeof(Transform), false);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public string tag
		{
			get { return objectTag; }
			set { objectTag = value; }
		}

		internal bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		/// <summary>
		/// Unity 4: reads whether the object is active in the hierarchy; sets this object's own state.
		/// </summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set
			{
				if(activeSelf == value)
					return;
				bool was = activeInHierarchy;
				activeSelf = value;
				if(was != activeInHierarchy)
					Engine.RefreshHierarchy(this);
			}
		}

		/// <summary>
		/// Sets this object and every descendant active or inactive.
		/// </summary>
		public void SetActiveRecursively(bool state)
		{
			foreach(GameObject go in transform.Hierarchy())
				go.activeSelf = state;
			Engine.RefreshHierarchy(this);
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, options == SendMessageOptions.RequireReceiver);
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in components)
			{
				if(type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent(typeof(T)) as T;
		}

		/// <summary>
		/// The first T on this object or a descendant (depth first), active objects only.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			foreach(GameObject go in transform.Hierarchy())
			{
				if(!go.activeInHierarchy)
					continue;
				T c = go.GetComponent<T>();
				if(c != null)
					return c;
			}
			return null;
		}

		/// <summary>
		/// Every T on this object and its descendants, active objects only.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach(GameObject go in transform.Hierarchy())
			{
				if(!go.activeInHierarchy)
					continue;
				foreach(Component c in go.components)
				{
					if(c is T)
						found.Add((T)c);
				}
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T), true);
		}

		/// <summary>
		/// Adds the component class of that name (looked up in the loaded assemblies); null if none.
		/// </summary>
		public Component AddComponent(string className)
		{
			foreach(System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(className);
				if(type != null && typeof(Component).IsAssignableFrom(type))
					return AddComponent(type, true);
			}
			Debug.LogError("AddComponent asking for invalid class name '" + className + "'");
			return null;
		}

		/// <summary>
		/// Creates the component. With wake, its [RequireComponent]s are added first and it gets Awake /
		/// OnEnable as Engine decides (at once, or deferred in a scene build); without, the caller does.
		/// </summary>
		internal Component AddComponent(Type type, bool wake)
		{
			if(wake)
			{
				foreach(RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				{
					if(GetComponent(require.type) == null)
						AddComponent(require.type, true);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			Engine.ComponentAdded(c, wake);
			return c;
		}

		/// <summary>
		/// The active object at that path ("A/B" = a B under an A; "/A" = a root A), or null.
		/// </summary>
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] path = name.TrimStart('/').Split('/');
			foreach(GameObject go in Engine.objects)
			{
				if(go.destroyed || go.isPrefab || !go.activeInHierarchy || go.name != path[path.Length - 1])
					continue;
				Transform t = go.transform;
				int i = path.Length - 2;
				for(; i >= 0; i--)
				{
					t = t.parent;
					if(t == null || t.name != path[i])
						break;
				}
				if(i < 0 && (!fromRoot || t.parent == null))
					return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach(GameObject go in Engine.objects)
			{
				if(!go.destroyed && !go.isPrefab && go.activeInHierarchy && go.objectTag == tag)
					found.Add(go);
			}
			return found.ToArray();
		}
	}

	/// <summary>
	/// Whether SendMessage logs an error when no script of the object has the method.
	/// </summary>
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
