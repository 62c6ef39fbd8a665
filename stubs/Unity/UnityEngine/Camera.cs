// Stand-in for UnityEngine.Camera: an orthographic camera looking along +z over the whole screen; renders nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		public static Camera current
		{
			// Always null here; Unity gives the camera that is rendering.
			get { return null; }
		}

		/// <summary>
		/// Every camera is treated as orthographic here, whatever Unity's projection would be.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			return new Vector3(p.x + (position.x * 2f / Screen.width - 1f) * w, p.y + (position.y * 2f / Screen.height - 1f) * h, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			return new Vector3(((position.x - p.x) / w + 1f) * Screen.width / 2f, ((position.y - p.y) / h + 1f) * Screen.height / 2f, position.z - p.z);
		}
	}
}
