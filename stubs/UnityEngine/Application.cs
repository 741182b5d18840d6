// Stand-in for the Unity engine (UnityEngine): Application; scenes come from the host's registry.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Storybook");
		public static string dataPath = "Assets";
		/// <summary>
		/// Fixed at iPhone in this stub; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
		/// <summary>This machine's network: reachable while a network interface other than loopback is up.</summary>
		public static NetworkReachability internetReachability = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
			? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		public static int targetFrameRate = -1;
		/// <summary>
		/// Always false here; in Unity it is true inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground;
		/// <summary>The last address OpenURL opened.</summary>
		public static string lastOpenedURL;

		public static void LoadLevel(string name) { EngineDriver.QueueLevel(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineDriver.QueueLevel(name, true); }
		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			EngineDriver.Log("OpenURL: " + url);
		}
		public static void Quit()
		{
			if (EngineDriver.QuitRequested) return;
			EngineDriver.SendToAll("OnApplicationQuit");
			EngineDriver.QuitRequested = true;
		}
	}
}
