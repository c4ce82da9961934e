// Stand-in for Unity's Camera: an orthographic camera looking down +z, with the screen <-> world
// conversions, and Camera.main.
namespace UnityEngine
{
	/// <summary>
	/// Orthographic: orthographicSize is half the view's height in world units; the width follows
	/// the screen's aspect.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		[SerializeField]
		float size = 5;
		[SerializeField]
		float farClip = 1000;

		public float orthographicSize
		{
			get { return size; }
			set { size = value; }
		}

		public float farClipPlane
		{
			get { return farClip; }
			set { farClip = value; }
		}

		/// <summary>
		/// The enabled camera on an active object tagged "MainCamera", or null.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach(Camera c in Engine.cameras)
				{
					if(!c.destroyed && c.enabled && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy && c.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Screen pixels (z = distance from the camera) to world.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float halfHeight = size, halfWidth = size * Screen.width / Screen.height;
			return new Vector3(
				eye.x + (position.x / Screen.width * 2 - 1) * halfWidth,
				eye.y + (position.y / Screen.height * 2 - 1) * halfHeight,
				eye.z + position.z);
		}

		/// <summary>
		/// World to screen pixels (z = distance from the camera).
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float halfHeight = size, halfWidth = size * Screen.width / Screen.height;
			return new Vector3(
				((position.x - eye.x) / halfWidth + 1) / 2 * Screen.width,
				((position.y - eye.y) / halfHeight + 1) / 2 * Screen.height,
				position.z - eye.z);
		}
	}
}
