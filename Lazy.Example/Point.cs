/*
 * Holds a two-dimensional position in two public, mutable float fields.
 */
namespace Lazy.Example
{
    public class Point
    {
        public float x;
        public float y;

        public Point(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
