// Stand-in for the Unity engine (UnityEngine): the Android Java bridge, written from the game's callers. There is no Java VM:
// each call is printed, an object result is a handle that prints its own calls, and any other result is the type's default.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string javaName;

		internal AndroidJavaObject(string javaName, bool isHandle) { this.javaName = javaName; }
		public AndroidJavaObject(string className, params object[] args)
		{
			javaName = className;
			Debug.Log("AndroidJavaObject: new " + className + Args(args));
		}

		public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject: " + javaName + "." + methodName + Args(args)); }
		public T Call<T>(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject: " + javaName + "." + methodName + Args(args));
			return Result<T>(javaName + "." + methodName + "()");
		}
		public T GetStatic<T>(string fieldName)
		{
			Debug.Log("AndroidJavaObject: " + javaName + "." + fieldName);
			return Result<T>(javaName + "." + fieldName);
		}
		public void Dispose() { }

		static T Result<T>(string what) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(what, true) : default(T); }
		static string Args(object[] args) { return "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.javaName : a == null ? "null" : a.ToString())) + ")"; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { Debug.Log("AndroidJavaClass: " + className); }
	}

	public static class AndroidJNI
	{
		// No Java code runs, so no Java exception is ever pending.
		public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }
		public static void ExceptionDescribe() { Debug.Log("AndroidJNI: ExceptionDescribe"); }
		public static void ExceptionClear() { Debug.Log("AndroidJNI: ExceptionClear"); }
	}
}
