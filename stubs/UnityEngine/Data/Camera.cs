// Stand-in for the Unity engine: UnityEngine.Camera (keeps its settings; projects between world, screen and viewport from its transform, field of view and the Screen size; draws nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2,
	}

	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public DepthTextureMode depthTextureMode;
		public bool hdr;
		public bool useOcclusionCulling = true;
		public float[] layerCullDistances = new float[32];
		public bool layerCullSpherical;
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

		// The camera being rendered: the stand-in renders none.
		public static Camera current { get { return null; } }

		// Every enabled camera on an active object.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
					if (cam.enabled)
						list.Add(cam);
				return list.ToArray();
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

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

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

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

		public void ResetAspect() { m_Aspect = -1f; }

		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				// Camera space looks down -z, as in Unity (and OpenGL).
				Matrix4x4 toCamera = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
				Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1f, 1f, -1f));
				return flip * toCamera;
			}
		}

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				float n = nearClipPlane, f = farClipPlane;
				Matrix4x4 m = Matrix4x4.zero;
				if (orthographic)
				{
					float h = orthographicSize, w = h * aspect;
					m.m00 = 1f / w;
					m.m11 = 1f / h;
					m.m22 = -2f / (f - n);
					m.m23 = -(f + n) / (f - n);
					m.m33 = 1f;
				}
				else
				{
					float t = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
					m.m00 = t / aspect;
					m.m11 = t;
					m.m22 = -(f + n) / (f - n);
					m.m23 = -2f * f * n / (f - n);
					m.m32 = -1f;
				}
				return m;
			}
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

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width > 0f ? (position.x - p.x) / p.width : 0f, p.height > 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		// From the near plane through the point, away from the camera.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 nearPoint = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.forward : nearPoint - transform.position;
			return new Ray(nearPoint, direction);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		// True when the box is not wholly outside one of the view's six planes.
		internal bool BoxInView(Bounds box)
		{
			bool allLeft = true, allRight = true, allBelow = true, allAbove = true, allNear = true, allFar = true;
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 origin = transform.position;
			float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfWidth = halfHeight * aspect;
			Vector3 c = box.center, e = box.extents;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
				Vector3 l = inverse * (corner - origin);
				float sx = orthographic ? halfWidth : halfWidth * l.z;
				float sy = orthographic ? halfHeight : halfHeight * l.z;
				if (l.x >= -sx) allLeft = false;
				if (l.x <= sx) allRight = false;
				if (l.y >= -sy) allBelow = false;
				if (l.y <= sy) allAbove = false;
				if (l.z >= nearClipPlane) allNear = false;
				if (l.z <= farClipPlane) allFar = false;
			}
			return !(allLeft || allRight || allBelow || allAbove || allNear || allFar);
		}

		public void Render() { }
	}
}
