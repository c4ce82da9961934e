// Stand-in for Unity's Transform: the parent/child hierarchy, local values and the world values
// derived from them (translation, rotation, scale).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Position, rotation and scale of a GameObject, relative to its parent.
	/// </summary>
	public sealed class Transform : Component
	{
		[SerializeField]
		Vector3 localPositionValue;
		[SerializeField]
		Quaternion localRotationValue = Quaternion.identity;
		[SerializeField]
		Vector3 localScaleValue = Vector3.one;

		Transform parentValue;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		/// <summary>
		/// up has only a getter in this stub, unlike Unity, where setting up rotates the transform.
		/// </summary>
		public Vector3 up { get { return rotation * Vector3.up; } }

		internal Vector3 lossyScale
		{
			get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
		}

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get { return parentValue; }
			set
			{
				Vector3 worldPosition = position, worldScale = lossyScale;
				Quaternion worldRotation = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				SetParent(value);
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				if(wasActive != gameObject.activeInHierarchy)
					Engine.RefreshHierarchy(gameObject);
			}
		}

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }

		/// <summary>
		/// The child of that name (or path "a/b"), inactive ones included; null if none.
		/// </summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach(string part in name.Split('/'))
			{
				Transform found = null;
				foreach(Transform child in t.children)
				{
					if(child.name == part)
					{
						found = child;
						break;
					}
				}
				if(found == null)
					return null;
				t = found;
			}
			return t;
		}

		/// <summary>
		/// Re-parents without keeping world values (local values stay).
		/// </summary>
		internal void SetParent(Transform newParent)
		{
			// This stub's SetParent keeps local values, unlike Unity's public SetParent(parent),
			// which keeps world position, rotation and scale by default.
			if(parentValue != null)
				parentValue.children.RemoveAll(c => ReferenceEquals(c, this));
			parentValue = newParent;
			if(newParent != null)
				newParent.children.Add(this);
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, p);
			return parentValue == null ? local : parentValue.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = (parentValue == null ? p : parentValue.InverseTransformPoint(p)) - localPositionValue;
			local = Quaternion.Inverse(localRotationValue) * local;
			return new Vector3(Divide(local.x, localScaleValue.x), Divide(local.y, localScaleValue.y), Divide(local.z, localScaleValue.z));
		}

		static float Divide(float a, float b)
		{
			return b == 0 ? 0 : a / b;
		}

		/// <summary>
		/// This object and all its descendants, parents before children.
		/// </summary>
		internal List<GameObject> Hierarchy()
		{
			List<GameObject> list = new List<GameObject>();
			AddHierarchy(list);
			return list;
		}

		void AddHierarchy(List<GameObject> list)
		{
			list.Add(gameObject);
			foreach(Transform child in children)
				child.AddHierarchy(list);
		}
	}
}
