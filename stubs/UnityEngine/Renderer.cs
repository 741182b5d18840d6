// Stand-in for the Unity engine (UnityEngine): Renderer and MeshRenderer, written from the game's callers. A renderer
// keeps its materials and enabled state and reports its bounds; it draws nothing.
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] slots = new Material[0];
		bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		public Material sharedMaterial
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])slots.Clone(); } set { slots = (Material[])value.Clone(); } }

		// Reading material gives this renderer its own copy of the shared material the first time, as the engine does.
		public Material material
		{
			get { return slots.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { return Enumerable.Range(0, slots.Length).Select(Instance).ToArray(); }
			set { sharedMaterials = value; }
		}
		Material Instance(int i)
		{
			var shared = slots[i];
			if (shared == null || shared.instanceOf == this) return shared;
			var copy = new Material(shared) { name = shared.name + " (Instance)", instanceOf = this };
			slots[i] = copy;
			return copy;
		}

		// The world box around the mesh filter's mesh, or around a unit box when there is none.
		public Bounds bounds
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				var local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Vector3 min = local.min, max = local.max;
				var world = new Bounds(transform.TransformPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }
}
