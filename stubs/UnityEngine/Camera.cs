// Stand-in for the Unity engine (UnityEngine): Camera, written from the game's callers. Projection is real
// (orthographic and perspective, through the camera's transform, looking along its +Z); rendering is plain.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		// Normalized viewport rect: where the camera draws on the screen (or its target texture).
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public RenderTexture targetTexture;

		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		int TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, pixelWidth, pixelHeight); }
		}
		public int pixelWidth { get { return (int)Math.Round(rect.width * TargetWidth); } }
		public int pixelHeight { get { return (int)Math.Round(rect.height * TargetHeight); } }
		public float aspect { get { return pixelHeight == 0 ? 1f : pixelWidth / (float)pixelHeight; } }

		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); }
		}
		public static Camera[] allCameras { get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); } }

		// Half width and height of the view at distance z along the view direction.
		Vector2 HalfExtents(float z)
		{
			float halfH = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
			return new Vector2(halfH * aspect, halfH);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var half = HalfExtents(position.z);
			var local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			var half = HalfExtents(local.z);
			float x = half.x == 0f ? 0.5f : local.x / half.x * 0.5f + 0.5f;
			float y = half.y == 0f ? 0.5f : local.y / half.y * 0.5f + 0.5f;
			return new Vector3(x, y, local.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			var r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			var r = pixelRect;
			return new Vector3(r.width == 0f ? 0f : (position.x - r.x) / r.width, r.height == 0f ? 0f : (position.y - r.y) / r.height, position.z);
		}
		// z of the screen point is the distance from the camera along its view.
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		// z of the result is the distance from the camera along its view.
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		// The ray starts on the near clip plane and runs away from the camera through the point.
		public Ray ViewportPointToRay(Vector3 position)
		{
			var v = new Vector3(position.x, position.y, nearClipPlane);
			var origin = ViewportToWorldPoint(v);
			if (orthographic) return new Ray(origin, transform.forward);
			var far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(origin, far - origin);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
