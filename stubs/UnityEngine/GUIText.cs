// Stand-in for the Unity engine (UnityEngine): GUIText, a screen label that keeps its text and draws nothing, written from the game's callers.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text = "";
	}
}
