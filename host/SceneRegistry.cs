// The scenes the engine would load from its build settings, each built in code with the objects and
// inspector values the scripts look up.
using UnityEngine;

namespace Host
{
	public static partial class SceneRegistry
	{
		public static void RegisterAll()
		{
			EngineDriver.Scenes["Splash"] = Splash;
			EngineDriver.Scenes["MainMenu_WithArt"] = () => MainMenu(false);
			EngineDriver.Scenes["MainMenu_Iphone_WithArt"] = () => MainMenu(true);
		}
	}
}
