/*
 * Gives a random object count whose upper bound scales with the polygon's area divided by the
 * squared object size.
 */
using System;

namespace Lazy.Example
{
    class ImageMorphologyAnalyzer
    {
        public static Int32 GetObjectCount(Image image, Polygon polygon, Single size)
        {
            var random = new Random();
            // The bound is exclusive: an area of 90 with size 3 gives 100 * 90 / 9 = 1000, so the
            // result is 0 to 999.
            return random.Next((Int32)(100 * polygon.GetArea() / (size * size)));
        }
    }
}
