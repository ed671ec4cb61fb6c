/*
 * Draws the closed outline a-b-c-d-a with Unity debug lines in the given color.
 */
using UnityEngine;

namespace LanviVia {
class CUtilsDebug {
	public static void DrawRect (Vector3 a,  Vector3 b, Vector3 c, Vector3 d, Color color)
	{
		Debug.DrawLine(a,b, color);
		Debug.DrawLine(b,c, color);
		Debug.DrawLine(c,d, color);
		Debug.DrawLine(d,a, color);
	}
}
}
