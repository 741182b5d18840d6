// The host's command-line options.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Turns command-line arguments into host settings. It starts from defaults (iOS platform, the
	/// persistent data folder, the Splash scene) and overwrites a field for each option given, so a
	/// repeated option keeps its last value. Parse throws ArgumentException on an unknown option or
	/// platform, or on a missing value, and Program then prints Usage.
	/// </summary>
	public class HostOptions
	{
		public const string Usage = "usage: dotnet run --project host [--iphone] [--platform ios|android] [--data DIR] [--mic FILE.wav] [--scene NAME]";
		public bool Iphone;
		public RuntimePlatform Platform = RuntimePlatform.IPhonePlayer;
		public string DataDir = Application.persistentDataPath;
		public string MicFile;
		public string Scene = "Splash";

		public static HostOptions Parse(string[] args)
		{
			var o = new HostOptions();
			for (int i = 0; i < args.Length; i++)
			{
				// Value moves the shared loop index past the value it reads. For example, a
				// trailing "--scene" throws "--scene needs a value".
				string Value() { if (++i >= args.Length) throw new ArgumentException(args[i - 1] + " needs a value"); return args[i]; }
				switch (args[i])
				{
					case "--iphone": o.Iphone = true; break;
					case "--platform":
						string p = Value().ToLowerInvariant();
						o.Platform = p == "android" ? RuntimePlatform.Android : p == "ios" ? RuntimePlatform.IPhonePlayer
							: throw new ArgumentException("unknown platform '" + p + "' (ios or android)");
						break;
					// A relative folder is resolved against the current working directory when
					// parsing happens.
					case "--data": o.DataDir = Path.GetFullPath(Value()); break;
					case "--mic": o.MicFile = Path.GetFullPath(Value()); break;
					case "--scene": o.Scene = Value(); break;
					default: throw new ArgumentException("unknown option '" + args[i] + "'");
				}
			}
			return o;
		}
	}
}
