// Stand-in for the Unity engine (UnityEngine): ray casts against box, sphere and mesh colliders (a mesh collider
// as its mesh's bounds), and the layer names, written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Vector3 hitPoint;
		internal float hitDistance;
		internal Collider hitCollider;
		internal Vector2 uv;

		public Vector3 point { get { return hitPoint; } }
		public float distance { get { return hitDistance; } }
		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
		// Where the hit lies across a mesh collider's bounds (0..1 on its two widest axes); zero for other colliders.
		public Vector2 textureCoord { get { return uv; } }
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}
		/// <summary>Host side: registers a layer name from the game's project settings (e.g. "Touchable").</summary>
		public static void SetLayerName(int layer, string name) { names[layer] = name; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	public static class Physics
	{
		internal const int IgnoreRaycastLayer = 2;
		internal const int DefaultRaycastLayers = ~(1 << IgnoreRaycastLayer);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Raycast(ray, out var hit, maxDistance) && (!found || hit.hitDistance < hitInfo.hitDistance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// What the engine finds under the pointer for OnMouseDown: cameras from the highest depth down, each through its culling mask.
		internal static Collider PickAtScreen(Vector3 screenPoint)
		{
			foreach (var cam in Camera.allCameras.OrderByDescending(c => c.depth))
			{
				if (!cam.pixelRect.Contains(screenPoint)) continue;
				var ray = cam.ScreenPointToRay(screenPoint);
				if (Raycast(ray, out var hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask & DefaultRaycastLayers)) return hit.collider;
			}
			return null;
		}
	}

	public class Collider : Component
	{
		bool enabledFlag = true;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

		// The collider's shape in world space: an axis-aligned box around it.
		public Bounds bounds
		{
			get
			{
				var local = LocalBounds();
				var m = transform.localToWorldMatrix;
				var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
				Vector3 e = local.extents;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }
		internal Bounds? MeshBounds()
		{
			var filter = gameObject.GetComponent<MeshFilter>();
			var mesh = filter != null ? filter.mesh : null;
			return mesh != null ? mesh.bounds : (Bounds?)null;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!enabled || destroyed || !gameObject.activeInHierarchy || !Hit(ray, out float distance) || distance > maxDistance) return false;
			hitInfo.hitCollider = this;
			hitInfo.hitDistance = distance;
			hitInfo.hitPoint = ray.GetPoint(distance);
			if (this is MeshCollider) hitInfo.uv = TextureCoord(hitInfo.hitPoint);
			return true;
		}
		internal virtual bool Hit(Ray ray, out float distance) { return HitLocalBox(ray, LocalBounds(), out distance); }

		// Slab test in the object's local space; a ray starting inside the box does not hit it.
		internal bool HitLocalBox(Ray ray, Bounds box, out float distance)
		{
			distance = 0f;
			var m = transform.worldToLocalMatrix;
			if (m == Matrix4x4.zero) return false;
			Vector3 o = m.MultiplyPoint3x4(ray.origin), d = m.MultiplyVector(ray.direction), lo = box.min, hi = box.max;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				tEnter = Math.Max(tEnter, t1);
				tExit = Math.Min(tExit, t2);
			}
			if (tEnter > tExit || tEnter < 0f || float.IsInfinity(tEnter)) return false;
			distance = tEnter;
			return true;
		}
		Vector2 TextureCoord(Vector3 worldPoint)
		{
			var box = LocalBounds();
			var p = transform.InverseTransformPoint(worldPoint) - box.min;
			var size = box.size;
			int[] axes = Enumerable.Range(0, 3).OrderByDescending(i => size[i]).Take(2).OrderBy(i => i).ToArray();
			return new Vector2(size[axes[0]] == 0f ? 0f : p[axes[0]] / size[axes[0]], size[axes[1]] == 0f ? 0f : p[axes[1]] / size[axes[1]]);
		}
	}

	// Box and sphere colliders fit their object's mesh when they are first used, unless their shape was set before.
	public class BoxCollider : Collider
	{
		Vector3 boxCenter = Vector3.zero, boxSize = Vector3.one;
		bool fitted;

		void Fit()
		{
			if (fitted) return;
			fitted = true;
			var b = MeshBounds();
			if (b.HasValue) { boxCenter = b.Value.center; boxSize = b.Value.size; }
		}
		public Vector3 center { get { Fit(); return boxCenter; } set { Fit(); boxCenter = value; } }
		public Vector3 size { get { Fit(); return boxSize; } set { Fit(); boxSize = value; } }
		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		Vector3 sphereCenter = Vector3.zero;
		float sphereRadius = 0.5f;
		bool fitted;

		void Fit()
		{
			if (fitted) return;
			fitted = true;
			var b = MeshBounds();
			if (b.HasValue) { sphereCenter = b.Value.center; var e = b.Value.extents; sphereRadius = Math.Max(e.x, Math.Max(e.y, e.z)); }
		}
		public Vector3 center { get { Fit(); return sphereCenter; } set { Fit(); sphereCenter = value; } }
		public float radius { get { Fit(); return sphereRadius; } set { Fit(); sphereRadius = value; } }
		internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * (2f * radius)); }

		// The radius is scaled by the largest absolute component of the object's lossy scale; a ray starting inside does not hit.
		internal override bool Hit(Ray ray, out float distance)
		{
			distance = 0f;
			var s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			var oc = ray.origin - transform.TransformPoint(center);
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
			if (c < 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f) return false;
			distance = t;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		internal override Bounds LocalBounds() { return MeshBounds() ?? new Bounds(Vector3.zero, Vector3.zero); }
		internal override bool Hit(Ray ray, out float distance)
		{
			distance = 0f;
			var b = MeshBounds();
			return b.HasValue && HitLocalBox(ray, b.Value, out distance);
		}
	}
}
