// Stand-in for Unity's UnityEngine.Rect: position and size in floats, with Overlaps.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 size => new Vector2(width, height);
		/// <summary>
		/// Sorts edges for negative sizes; Unity's xMin is always x, xMax x + width.
		/// </summary>
		public float xMin => System.Math.Min(x, x + width);
		public float xMax => System.Math.Max(x, x + width);
		public float yMin => System.Math.Min(y, y + height);
		public float yMax => System.Math.Max(y, y + height);

		public bool Overlaps(Rect other) => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
	}
}
