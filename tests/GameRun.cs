// Starts the game through the host as a user would, in a fresh data folder, and drives it.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public sealed class GameRun : IDisposable
	{
		public readonly string DataDir = Path.Combine(Path.GetTempPath(), "storybook-test-" + Guid.NewGuid().ToString("N"));
		public readonly GameHost Host;

		public GameRun(params string[] args)
		{
			Directory.CreateDirectory(DataDir);
			var all = new string[args.Length + 2];
			args.CopyTo(all, 0);
			all[args.Length] = "--data";
			all[args.Length + 1] = DataDir;
			Host = new GameHost(HostOptions.Parse(all));
		}

		/// <summary>Settings as a player would have left them, written before the start.</summary>
		public GameRun Prefs(string key, int value)
		{
			Application.persistentDataPath = DataDir;
			PlayerPrefs.SetInt(key, value);
			return this;
		}

		public GameRun Start() { Host.Start(); return this; }
		public void Do(params string[] commands) { foreach (var command in commands) Host.Execute(command); }
		public static GameObject Find(string name) { return GameHost.FindOnScreen(name); }

		public void Dispose()
		{
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}
	}
}
