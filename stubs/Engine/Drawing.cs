// Stand-in for the line-drawing helper (Drawing): each line is recorded in the GUI pass as a
// control of kind "line" with its two ends.
using EngineStandIn;
using UnityEngine;

public static class Drawing
{
	public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width, bool antiAlias)
	{
		Host.record("line", new Rect(pointA.x, pointA.y, pointB.x - pointA.x, pointB.y - pointA.y), pointA + "-" + pointB, null);
	}

	public static void DrawLineMac(Vector2 pointA, Vector2 pointB, Color color, float width, bool antiAlias)
	{
		DrawLine(pointA, pointB, color, width, antiAlias);
	}
}
