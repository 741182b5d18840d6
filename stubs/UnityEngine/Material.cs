// Stand-in for the Unity engine (UnityEngine): Material and Shader, written from the game's callers. A material keeps
// its colours, floats and textures by property name; nothing is drawn with them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		Shader() { }

		public static Shader Find(string name)
		{
			// Any name gives a shader here, made on its first request and kept per name; Unity's
			// Shader.Find returns null for a shader it cannot find.
			if (!found.TryGetValue(name, out var shader) || !shader) found[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		// The renderer that made this material as its own instance (Renderer.material).
		internal Renderer instanceOf;

		public Shader shader { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public Vector2 mainTextureOffset { get; set; }

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out var c) ? c : default(Color); }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out var f) ? f : 0f; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out var t) ? t : null; }
	}
}
