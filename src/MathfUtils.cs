using UnityEngine;

/// <summary>
/// Curve helpers for moving effects.
/// </summary>
public static class MathfUtils
{
	/// <summary>The point at t (0 to 1) of the quadratic curve from p1 through control point p2 to p3.</summary>
	public static Vector2 B_SplineCurve(Vector2 p1, Vector2 p2, Vector2 p3, float t)
	{
		float u = 1f - t;
		return p1 * (u * u) + p2 * (2f * u * t) + p3 * (t * t);
	}

	/// <summary>The angle in radians of the line from p1 to p2.</summary>
	public static float GetAim(Vector2 p1, Vector2 p2)
	{
		return Mathf.Atan2(p2.y - p1.y, p2.x - p1.x);
	}
}
