/*
 * Tests whether a point lies inside a polygon given as ordered vertices: it rejects points outside
 * the bounding box, then counts edge crossings.
 */
using UnityEngine;

public class Polygon : MonoBehaviour
{
    private delegate float VertexMinMax(Vector2[] vertex, bool minOrMax, bool xORy);

	public static bool PnPoly(Vector2[] polyPoints, Vector2 point)
	{
        VertexMinMax recurrent = delegate(Vector2[] vert, bool minOrMax, bool xORy)        
        {
            float[] tmp = new float[vert.Length];
            for (int i = 0; i < vert.Length; ++i)
            {
                if (xORy)
                {
                    tmp[i] = vert[i].x;
                }
                else
                {
                    tmp[i] = vert[i].y;
                }
            }


            if (minOrMax)
            {
                return Mathf.Min(tmp);
            }
            else
            {
                return Mathf.Max(tmp);
            }
        };



        float leftMost = recurrent(polyPoints, true, true);
        float upMost = recurrent(polyPoints, true, false);
        float rightMost = recurrent(polyPoints, false, true);
        float bottomMost = recurrent(polyPoints, false, false);
        

        // upMost is the smallest y and bottomMost the largest.
        if (point.x < leftMost || point.x > rightMost || point.y < upMost || point.y > bottomMost)
            return false;

		int i, j;
		bool c = false;
        // j trails i, starting at the last vertex; for the square (0,0),(2,0),(2,2),(0,2) and the
        // point (1,1), only edge (2,0)-(2,2) crosses right of x=1, so there is one crossing and
        // the point is inside.
        for (i = 0, j = polyPoints.Length - 1; i < polyPoints.Length; j = i++)
        {
            // Because the endpoints lie on opposite sides of point.y, the denominator is never
            // zero.
            if (((polyPoints[i].y > point.y) != (polyPoints[j].y > point.y)) && 
                (point.x < (polyPoints[j].x - polyPoints[i].x) * (point.y - polyPoints[i].y) / (polyPoints[j].y - polyPoints[i].y) + polyPoints[i].x))
			{
				c = !c;
			}
		}
		return c;
	}
}
