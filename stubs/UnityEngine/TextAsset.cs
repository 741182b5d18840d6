// Stand-in for the Unity engine (UnityEngine): TextAsset, a text or binary file under Resources, written from the game's callers.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] bytes) { data = bytes; }

		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return (byte[])data.Clone(); } }
		public override string ToString() { return text; }
	}
}
