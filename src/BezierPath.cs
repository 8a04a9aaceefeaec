using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A smooth path through a list of points (the dotted links between zones on PageSelectZone).
/// Each stretch between two points is a cubic Bezier curve whose tangents follow the neighbouring
/// points; GetDrawingPoints0 returns points along the path about `spacing` apart. With a parallel
/// index every other point is linked straight to that one point instead of in a chain, and the
/// control points are what is drawn.
/// </summary>
public class BezierPath
{
	List<Vector3> controlPoints = new List<Vector3>();	// 4 per curve: start, handle, handle, end
	float spacing = 1f;
	int minPerCurve = 1;

	public void SamplePoints(List<Vector3> points, float spacingTo, int minPointsPerCurve = 1, float tangentScale = 0.25f, int parallelIdx = -1)
	{
		controlPoints.Clear();
		spacing = Mathf.Max(0.01f, spacingTo);
		minPerCurve = Mathf.Max(1, minPointsPerCurve);

		if (points == null || points.Count < 2)
		{
			if (points != null)
				controlPoints.AddRange(points);
			return;
		}

		if (parallelIdx >= 0 && parallelIdx < points.Count)
		{
			Vector3 hub = points[parallelIdx];
			for (int i = 0; i < points.Count; i++)
			{
				if (i == parallelIdx) continue;
				Vector3 dir = (hub - points[i]) * tangentScale;
				controlPoints.Add(points[i]);
				controlPoints.Add(points[i] + dir);
				controlPoints.Add(hub - dir);
				controlPoints.Add(hub);
			}
			return;
		}

		for (int i = 0; i < points.Count - 1; i++)
		{
			Vector3 p0 = points[i];
			Vector3 p1 = points[i + 1];
			Vector3 prev = i > 0 ? points[i - 1] : p0;
			Vector3 next = i + 2 < points.Count ? points[i + 2] : p1;

			controlPoints.Add(p0);
			controlPoints.Add(p0 + (p1 - prev) * tangentScale);
			controlPoints.Add(p1 - (next - p0) * tangentScale);
			controlPoints.Add(p1);
		}
	}

	public List<Vector3> GetControlPoints()
	{
		return new List<Vector3>(controlPoints);
	}

	public List<Vector3> GetDrawingPoints0()
	{
		List<Vector3> list = new List<Vector3>();
		for (int c = 0; c + 3 < controlPoints.Count; c += 4)
		{
			Vector3 a = controlPoints[c], b = controlPoints[c + 1], d = controlPoints[c + 2], e = controlPoints[c + 3];
			float length = Vector3.Distance(a, e);
			int count = Mathf.Max(minPerCurve, Mathf.RoundToInt(length / spacing));
			// The start of each curve is the end of the previous one, so only the first curve adds it.
			for (int i = (c == 0 ? 0 : 1); i <= count; i++)
				list.Add(_bezier(a, b, d, e, (float)i / count));
		}
		return list;
	}

	static Vector3 _bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}
}
