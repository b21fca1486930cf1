using System.Collections.Generic;
using UnityEngine;

// Draws the plucked line: a curve from the first to the last transform of tfmCurvedLineList
// that passes through the middle one.
public class TangleTangle : CachedMonoBehaviour
{
	const int SEGMENTS = 20;

	public float lineWidth;
	public LineRenderer lineRenderer;
	public List<Transform> tfmCurvedLineList = new List<Transform>();

	public void PrepareCurveLineRenderer()
	{
		lineRenderer.positionCount = SEGMENTS + 1;
		lineRenderer.startWidth = lineWidth;
		lineRenderer.endWidth = lineWidth;
	}

	public void UpdateCurvedLineRenderer()
	{
		Vector3 start = tfmCurvedLineList[0].position;
		Vector3 end = tfmCurvedLineList[tfmCurvedLineList.Count - 1].position;
		// The control point that puts the middle transform on the curve at its half-way point.
		Vector3 control = tfmCurvedLineList[tfmCurvedLineList.Count / 2].position * 2f - (start + end) * 0.5f;

		for (int i = 0; i <= SEGMENTS; i++)
		{
			float t = (float)i / SEGMENTS;
			float u = 1f - t;
			lineRenderer.SetPosition(i, start * (u * u) + control * (2f * u * t) + end * (t * t));
		}
	}
}
