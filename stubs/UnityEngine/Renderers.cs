// Stand-in for Unity's Renderer, LineRenderer, TrailRenderer and Material: plain holders of what the game sets
// (enabled, material, its colour, widths, colours, positions, texture scales); nothing is drawn. A renderer
// always has a material (a blank one until one is set).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();

		public Color color { get; set; } = Color.white;

		public void SetTextureScale(string name, Vector2 value) { textureScales[name] = value; }
	}

	public class Renderer : Component
	{
		Material mat;

		public bool enabled { get; set; } = true;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;

		public int positionCount
		{
			get { return positions.Length; }
			set { System.Array.Resize(ref positions, value); }
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}
}
