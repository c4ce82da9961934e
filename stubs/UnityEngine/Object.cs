// Stand-in for Unity's Object: names, "null" once destroyed, Instantiate (a copy of a GameObject
// hierarchy with its components' serialized fields), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of every engine object. A destroyed object compares equal to null and converts to false.
	/// </summary>
	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xAlive = Alive(x), yAlive = Alive(y);
			if(!xAlive || !yAlive)
				return xAlive == yAlive;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return Alive(o); }

		public override bool Equals(object other) { return this == (other as Object); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		/// <summary>
		/// Destroys the object at the end of the frame (a GameObject with its children and components).
		/// </summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0);
		}

		public static void Destroy(Object obj, float t)
		{
			if(Alive(obj))
				Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		/// <summary>
		/// Keeps the object's root (and so the object) through Application.LoadLevel.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if(go != null)
				go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		/// <summary>
		/// The first component of that type on an active scene object, or null.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			if(type == null)
				return null;
			foreach(GameObject go in Engine.objects)
			{
				if(go.destroyed || go.isPrefab || !go.activeInHierarchy)
					continue;
				foreach(Component c in go.components)
				{
					if(type.IsInstanceOfType(c))
						return c;
				}
			}
			return null;
		}

		#region Instantiate

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if(!Alive(original) || source == null)
				throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or component.");

			Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyHierarchy(source, copies);
			foreach(KeyValuePair<Object, Object> pair in copies)
			{
				if(pair.Key is Component)
					CopyFields(pair.Key, pair.Value, copies);
			}

			Transform t = copy.transform;
			t.position = position ?? source.transform.position;
			t.rotation = rotation ?? source.transform.rotation;
			copy.name = source.name + "(Clone)";

			Engine.WakeHierarchy(copy);
			return original is GameObject ? copy : copies[original];
		}

		static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelf = source.activeSelf;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach(Component c in source.components)
			{
				if(!(c is Transform))
					copies[c] = copy.AddComponent(c.GetType(), false);
			}
			foreach(Transform child in source.transform.children)
			{
				GameObject childCopy = CopyHierarchy(child.gameObject, copies);
				childCopy.transform.SetParent(copy.transform);
			}
			return copy;
		}

		/// <summary>
		/// Copies what Unity serializes: public and [SerializeField] fields of serializable types.
		/// </summary>
		static void CopyFields(object source, object target, Dictionary<Object, Object> copies)
		{
			for(Type type = source.GetType(); type != null && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || !IsSerializable(field.FieldType))
						continue;
					field.SetValue(target, CopyValue(field.GetValue(source), copies));
				}
			}
		}

		static bool IsSerializable(Type type)
		{
			if(type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			if(type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(type.GetGenericArguments()[0]);
			if(type.Assembly == typeof(Object).Assembly)
				return type.IsValueType;
			return !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
				&& (type.Namespace == null || !type.Namespace.StartsWith("System"));
		}

		static object CopyValue(object value, Dictionary<Object, Object> copies)
		{
			// In this stub a null field of a [Serializable] game class stays null in the copy.
			// Unity's serializer gives such a field a new default instance.
			if(value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return value;
			Object o = value as Object;
			if(!ReferenceEquals(o, null))
			{
				Object copy;
				return copies.TryGetValue(o, out copy) ? copy : o;
			}
			Type type = value.GetType();
			if(type.IsArray)
			{
				Array source = (Array)value;
				Array array = Array.CreateInstance(type.GetElementType(), source.Length);
				for(int i = 0; i < source.Length; i++)
					array.SetValue(CopyValue(source.GetValue(i), copies), i);
				return array;
			}
			if(value is IList)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach(object item in (IList)value)
					list.Add(CopyValue(item, copies));
				return list;
			}
			if(type.Assembly == typeof(Object).Assembly)
				return value;
			// a [Serializable] class or struct of the game's: a new instance with its fields copied
			object instance = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type)
				: Activator.CreateInstance(type, true);
			CopyFields(value, instance, copies);
			return instance;
		}

		#endregion
	}
}
