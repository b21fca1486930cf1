// Stand-in for Unity's Shader: a named handle; Find gives one for any name (nothing renders).
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}

namespace UnityEngine
{
	// Stand-in for Unity's 3D TextMesh: a text holder (nothing renders).
	public class TextMesh : Component
	{
		public string text;
	}
}
