// Stand-in for Unity's physics: sphere and box colliders as axis-aligned world bounds, trigger
// contacts each fixed step (OnTriggerEnter / OnTriggerExit) and Physics.Raycast with a layer mask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A collider; its world bounds come from the transform (position, scale) and its centre.
	/// </summary>
	public class Collider : Component
	{
		[SerializeField]
		bool enabledSelf = true;

		public bool enabled
		{
			get { return enabledSelf; }
			set { enabledSelf = value; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.TransformPoint(LocalCenter), WorldExtents(new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z))));
			}
		}

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

		internal virtual Vector3 WorldExtents(Vector3 scale) { return Vector3.zero; }

		internal bool InContact { get { return !destroyed && enabledSelf && !gameObject.isPrefab && gameObject.activeInHierarchy; } }
	}

	public class SphereCollider : Collider
	{
		[SerializeField]
		float radiusValue = 0.5f;
		[SerializeField]
		Vector3 centerValue;

		public float radius
		{
			get { return radiusValue; }
			set { radiusValue = value; }
		}

		public Vector3 center
		{
			get { return centerValue; }
			set { centerValue = value; }
		}

		internal override Vector3 LocalCenter { get { return centerValue; } }

		// The sphere's world radius follows the largest scale axis.
		internal override Vector3 WorldExtents(Vector3 scale)
		{
			return Vector3.one * (radiusValue * Math.Max(scale.x, Math.Max(scale.y, scale.z)));
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField]
		Vector3 sizeValue = Vector3.one;
		[SerializeField]
		Vector3 centerValue;

		public Vector3 size
		{
			get { return sizeValue; }
			set { sizeValue = value; }
		}

		public Vector3 center
		{
			get { return centerValue; }
			set { centerValue = value; }
		}

		internal override Vector3 LocalCenter { get { return centerValue; } }

		internal override Vector3 WorldExtents(Vector3 scale) { return Vector3.Scale(sizeValue, scale) * 0.5f; }
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal float hitDistance;

		public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
	}

	public static class Physics
	{
		// pairs of colliders in contact, keyed by their ids
		static Dictionary<long, KeyValuePair<Collider, Collider>> contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		/// <summary>
		/// The nearest collider on a layer in the mask that the ray meets within distance (not those
		/// the ray starts inside).
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			foreach(Collider c in Engine.colliders)
			{
				if(!c.InContact || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.bounds;
				float near = 0, far = distance;
				bool inside = true;
				for(int axis = 0; axis < 3; axis++)
				{
					float o = Axis(origin, axis), v = Axis(d, axis);
					float lo = Axis(b.center, axis) - Axis(b.extents, axis), hi = Axis(b.center, axis) + Axis(b.extents, axis);
					if(o < lo || o > hi)
						inside = false;
					if(Math.Abs(v) < 1e-8f)
					{
						if(o < lo || o > hi)
							far = -1;
						continue;
					}
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if(inside || near > far)
					continue;
				if(hitInfo.hitCollider == null || near < hitInfo.hitDistance)
				{
					hitInfo.hitCollider = c;
					hitInfo.hitDistance = near;
				}
			}
			return hitInfo.hitCollider != null;
		}

		/// <summary>
		/// One physics step: contacts that began send OnTriggerEnter, contacts that ended with both
		/// colliders still in play send OnTriggerExit, to the scripts of both objects.
		/// </summary>
		internal static void Step()
		{
			List<Collider> active = Engine.colliders.FindAll(c => c.InContact);
			List<Bounds> bounds = active.ConvertAll(c => c.bounds);
			Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for(int i = 0; i < active.Count; i++)
			{
				for(int j = i + 1; j < active.Count; j++)
				{
					if(!bounds[i].Intersects(bounds[j]) || Related(active[i].transform, active[j].transform))
						continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(active[i], active[j]);
					long key = Key(active[i], active[j]);
					now[key] = pair;
					if(!contacts.ContainsKey(key))
						entered.Add(pair);
				}
			}
			List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
			foreach(KeyValuePair<long, KeyValuePair<Collider, Collider>> contact in contacts)
			{
				if(!now.ContainsKey(contact.Key) && contact.Value.Key.InContact && contact.Value.Value.InContact)
					exited.Add(contact.Value);
			}
			contacts = now;
			foreach(KeyValuePair<Collider, Collider> pair in exited)
				Send(pair, "OnTriggerExit");
			foreach(KeyValuePair<Collider, Collider> pair in entered)
				Send(pair, "OnTriggerEnter");
		}

		static void Send(KeyValuePair<Collider, Collider> pair, string message)
		{
			if(pair.Key.InContact && pair.Value.InContact)
				Engine.SendTrigger(pair.Key.gameObject, message, pair.Value);
			if(pair.Key.InContact && pair.Value.InContact)
				Engine.SendTrigger(pair.Value.gameObject, message, pair.Key);
		}

		static float Axis(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		static long Key(Collider a, Collider b)
		{
			return a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
		}

		// Colliders of one object, or of an object and its descendant, are one body.
		static bool Related(Transform a, Transform b)
		{
			for(Transform t = a; t != null; t = t.parent)
			{
				if(ReferenceEquals(t, b))
					return true;
			}
			for(Transform t = b; t != null; t = t.parent)
			{
				if(ReferenceEquals(t, a))
					return true;
			}
			return false;
		}
	}
}
