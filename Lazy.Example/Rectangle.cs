using System;

namespace Lazy.Example
{
    /// <summary>
    /// Spans x1..x2 by y1..y2, so Rectangle(1, 4, 1, 4) has an area of 9.
    /// </summary>
    public class Rectangle
    {
        private float x1;
        private float x2;
        private float y1;
        private float y2;

        public Rectangle(float x1, float x2, float y1, float y2)
        {
            this.x1 = x1;
            this.x2 = x2;
            this.y1 = y1;
            this.y2 = y2;
        }

        public float GetArea()
        {
            return Math.Abs((x2 - x1) * (y2 - y1));
        }
    }
}
