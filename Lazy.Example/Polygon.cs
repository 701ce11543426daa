/*
 * Holds a polygon's vertices and computes its area with the shoelace formula.
 */
using System;

namespace Lazy.Example
{
    public class Polygon
    {

        private Point[] vertices;

        public Polygon(Point[] vertices)
        {
            this.vertices = vertices;
        }

        public float GetArea()
        {
            Int32 k;
            Int32 n = 0;
            Single area = 0f;

            // A null vertex array leaves n at 0, so the loop is skipped and the area is 0.
            if (vertices != null)
            {
                n = vertices.Length;
            }

            for (k = 0; k < n; k++)
            {
                // The index (k + 1) % n wraps the last vertex back to the first. For the square
                // (0,0),(2,0),(2,2),(0,2) the terms are 0, 4, 4, 0, which sum to 8.
                area += vertices[k].x * vertices[(k + 1) % n].y - vertices[k].y * vertices[(k + 1) % n].x;
            }

            // Abs makes clockwise and counter-clockwise vertex order give the same area; the
            // square's sum of 8 becomes 4.
            area = Math.Abs(area) / 2;
            return area;
        }
    }
}
