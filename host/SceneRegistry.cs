// The scenes the engine would load from its build settings, each built in code with the objects and
// inspector values the scripts look up. Each scene file adds a static Register... method to this class.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static partial class SceneRegistry
	{
		public static void RegisterAll()
		{
			// The project's own layers (its tag manager settings).
			LayerMask.SetLayerName(8, "Touchable");
			LayerMask.SetLayerName(9, "forDrawCamera");
			foreach (var m in typeof(SceneRegistry).GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
				.Where(m => m.Name.StartsWith("Register") && m.GetParameters().Length == 0).OrderBy(m => m.Name))
				m.Invoke(null, null);
		}
	}
}
