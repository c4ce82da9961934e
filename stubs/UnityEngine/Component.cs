// Stand-in for Unity's Component, Behaviour and MonoBehaviour (shortcuts to sibling components,
// enabled, coroutines) and the attributes the scripts use.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// A part of a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
	}

	/// <summary>
	/// A component that can be enabled and disabled.
	/// </summary>
	public class Behaviour : Component
	{
		[SerializeField]
		bool enabledSelf = true;

		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if(enabledSelf == value)
					return;
				enabledSelf = value;
				MonoBehaviour script = this as MonoBehaviour;
				if(script != null)
					Engine.UpdateEnabled(script);
			}
		}
	}

	/// <summary>
	/// Base of the scripts: gets the engine's messages (Awake, Start, Update ...) and runs coroutines.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awake;		// Awake has run
		internal bool live;		// OnEnable has run, OnDisable not since
		internal bool started;	// Start has run

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>
		/// Starts the IEnumerator method of that name (any visibility) so that StopCoroutine(name) can stop it.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			Engine.Message message = Engine.FindMessage(GetType(), methodName);
			if(message == null || !typeof(IEnumerator).IsAssignableFrom(message.method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)message.method.Invoke(this, message.parameters == 0 ? null : new object[] { value });
			}
			catch(Exception e)
			{
				Engine.LogException(e);
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, null);
		}
	}

	/// <summary>
	/// Serializes a private field (Instantiate copies it).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>
	/// Hides a field in the inspector; no effect here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// AddComponent adds the required component first when the object lacks it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type type;

		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
