// Stand-in for the Unity engine (UnityEngine): Graphics and Profiler, written from the game's callers.
// Nothing is drawn; the Profiler reports real figures of the managed heap.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color) { }
	}

	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); } }

		// The bytes held by the object's own arrays and strings (a texture's pixels, a clip's samples).
		public static int GetRuntimeMemorySize(Object o)
		{
			if (ReferenceEquals(o, null)) return 0;
			long size = 0;
			for (var t = o.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(o);
					if (v is string s) size += 2L * s.Length;
					else if (v is Array a) size += a.GetType().GetElementType().IsPrimitive ? Buffer.ByteLength(a) : (long)a.Length * ElementSize(a.GetType().GetElementType());
				}
			return (int)Math.Min(size, int.MaxValue);
		}
		static int ElementSize(Type t)
		{
			if (!t.IsValueType) return IntPtr.Size;
			try { return Marshal.SizeOf(t); }
			catch (ArgumentException) { return IntPtr.Size; }
		}
	}
}
