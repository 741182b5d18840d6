// Stand-in for the Unity engine (UnityEngine): Mesh and MeshFilter, written from the game's callers. A mesh keeps its
// vertices, uvs and triangles and the bounds of its vertices; the built-in primitives are small real meshes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];

		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds { get; set; }

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(verts[0], Vector3.zero);
			foreach (var v in verts) b.Encapsulate(v);
			bounds = b;
		}

		// Reorders the mesh for the graphics card; the stand-in has none, so the mesh stays as it is.
		public void Optimize() { }

		// The engine's built-in shapes: cube 1x1x1, sphere of radius 0.5, cylinder and capsule 2 high and 1 across,
		// plane 10x10 on XZ, quad 1x1 on XY; all centred on the origin.
		internal static Mesh Primitive(PrimitiveType type)
		{
			var mesh = new Mesh { name = type.ToString() };
			switch (type)
			{
				case PrimitiveType.Quad: Flat(mesh, new Vector3(-0.5f, -0.5f, 0), Vector3.right, Vector3.up); break;
				case PrimitiveType.Plane: Flat(mesh, new Vector3(5f, 0, -5f), Vector3.left * 10f, Vector3.forward * 10f); break;
				case PrimitiveType.Cube:
					var v = new List<Vector3>();
					for (int i = 0; i < 8; i++) v.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
					mesh.vertices = v.ToArray();
					mesh.uv = new Vector2[8];
					mesh.triangles = new[] { 0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6, 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5, 0, 1, 5, 0, 5, 4, 2, 6, 7, 2, 7, 3 };
					break;
				case PrimitiveType.Sphere:
					Lathe(mesh, 8, k => { float a = Mathf.PI * k / 8f; return (-0.5f * Mathf.Cos(a), 0.5f * Mathf.Sin(a)); });
					break;
				case PrimitiveType.Cylinder:
					Lathe(mesh, 3, k => (k < 2 ? -1f : 1f, k == 0 || k == 3 ? 0f : 0.5f));
					break;
				default:
					Lathe(mesh, 9, k =>
					{
						int j = k < 5 ? k : k - 1;
						float a = Mathf.PI * j / 8f;
						return (-0.5f * Mathf.Cos(a) + (k < 5 ? -0.5f : 0.5f), 0.5f * Mathf.Sin(a));
					});
					break;
			}
			return mesh;
		}
		static void Flat(Mesh mesh, Vector3 origin, Vector3 u, Vector3 v)
		{
			mesh.vertices = new[] { origin, origin + u, origin + v, origin + u + v };
			mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
			mesh.triangles = new[] { 0, 3, 1, 3, 0, 2 };
		}
		// A shape turned about the Y axis: ring k (0..rings) is at height y with radius r; 12 segments around.
		static void Lathe(Mesh mesh, int rings, Func<int, (float y, float r)> ring)
		{
			const int seg = 12;
			var v = new List<Vector3>();
			var uv = new List<Vector2>();
			var tri = new List<int>();
			for (int k = 0; k <= rings; k++)
			{
				var (y, r) = ring(k);
				for (int s = 0; s <= seg; s++)
				{
					float a = 2f * Mathf.PI * s / seg;
					v.Add(new Vector3(r * Mathf.Cos(a), y, r * Mathf.Sin(a)));
					uv.Add(new Vector2((float)s / seg, (float)k / rings));
					if (k > 0 && s > 0)
					{
						int c = k * (seg + 1) + s, b = c - 1, d = c - (seg + 1), e = d - 1;
						tri.AddRange(new[] { e, b, c, e, c, d });
					}
				}
			}
			mesh.vertices = v.ToArray();
			mesh.uv = uv.ToArray();
			mesh.triangles = tri.ToArray();
		}
	}

	public class MeshFilter : Component
	{
		// The stand-in does not deform meshes, so mesh and sharedMesh are the same mesh.
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
