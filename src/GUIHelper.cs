using UnityEngine;

// Drawing for OnGUI debug views.
public static class GUIHelper
{
	private static Texture2D pixel;

	// Draws a one-pixel line from a to b (GUI coordinates) in the given colour, one dot per pixel
	// step.
	public static void DrawLine(Vector2 a, Vector2 b, Color color)
	{
		if (pixel == null)
		{
			pixel = new Texture2D(1, 1);
		}
		Color oldColor = GUI.color;
		GUI.color = color;
		int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Max(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y))));
		for (int i = 0; i <= steps; i++)
		{
			Vector2 p = Vector2.Lerp(a, b, (float)i / steps);
			GUI.DrawTexture(new Rect(p.x, p.y, 1f, 1f), pixel);
		}
		GUI.color = oldColor;
	}
}
