// Stand-in for the Unity engine: UnityEngine.Camera (keeps its settings; projects between world, screen and viewport from its transform, field of view and the Screen size; draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// This stub's enum has no members, unlike Unity's, which names the clear modes such as Skybox,
	/// SolidColor, Depth and Nothing, so no clear mode can be named here.
	/// </summary>
	public enum CameraClearFlags
	{
	}

	public enum RenderingPath
	{
		Forward = 1,
	}

	public enum DepthTextureMode
	{
		None = 0,
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		private float m_Aspect = -1f;

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
					if (cam.enabled && cam.CompareTag("MainCamera"))
						return cam;
				return null;
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
			set
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		// Width over height of the view, unless set.
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f)
					return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_Aspect = value; }
		}

		// World to view: x and y in viewport units (0..1 across the view), z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = local.z;
			float halfHeight, halfWidth;
			if (orthographic)
			{
				halfHeight = orthographicSize;
				halfWidth = halfHeight * aspect;
				return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, z);
			}
			halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfWidth = halfHeight * aspect;
			if (Mathf.Abs(z) < 1e-6f)
				z = z < 0f ? -1e-6f : 1e-6f;
			return new Vector3(local.x / (z * halfWidth) * 0.5f + 0.5f, local.y / (z * halfHeight) * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float x = (position.x - 0.5f) * 2f;
			float y = (position.y - 0.5f) * 2f;
			float z = position.z;
			Vector3 local;
			if (orthographic)
				local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, z);
			else
			{
				float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				local = new Vector3(x * halfHeight * aspect * z, y * halfHeight * z, z);
			}
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width > 0f ? (position.x - p.x) / p.width : 0f, p.height > 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}
	}
}
