/*
 * Stores a lot's area, photograph, bounding rectangle and perimeter, and derives area and tree
 * counts from them. The Area getter and GetTrees both go through the virtual GetArea, so a
 * subclass override changes all three. Alternative methods marked with AlternativeImplementation
 * work out the same values from the rectangle, the polygon or the photo.
 */
using Lazy;

namespace Lazy.Example
{
    [Lazy]
    public class LotImplementation : Lot
    {
        private const float AverageTreeDensity = 0.2f;
        private const float AverageTreeSize = 3f;

        private float area;
        private Rectangle mbr;
        private Polygon perimeter;
        private Image photograph;

        /// <summary>
        /// Reading Area may not give back the value that was set, because the getter calls GetArea,
        /// which a subclass can override.
        /// </summary>
        public float Area
        {
            get { return GetArea(); }
            set { area = value; }
        }

        public Image Photograph
        {
            get { return photograph; }
            set { photograph = value; }
        }

        public Rectangle MBR
        {
            get { return mbr; }
            set { mbr = value; }
        }

        public Polygon Perimeter
        {
            get { return perimeter; }
            set { perimeter = value; }
        }

        public virtual float GetArea()
        {
            return area;
        }

        [AlternativeImplementation("GetArea")]
        public float GetAreaFromMBR()
        {
            // With no rectangle set, the area falls back to 0 rather than failing.
            if (mbr != null)
            {
                return mbr.GetArea();
            }
            else
            {
                return 0;
            }
        }

        [AlternativeImplementation("GetArea")]
        public float GetAreaFromPerimeter()
        {
            if (perimeter != null)
            {
                return perimeter.GetArea();
            }
            else
            {
                return 0;
            }
        }

        public virtual int GetTrees()
        {
            // Truncates toward zero: an area of 47 gives 47 * 0.2 = 9.4, so 9 trees.
            return (int)(GetArea() * AverageTreeDensity);
        }

        [AlternativeImplementation("GetTrees")]
        public int GetTreesFromPhoto()
        {
            // The photo count is bounded by perimeter.GetArea(), so a null perimeter throws
            // NullReferenceException.
            return ImageMorphologyAnalyzer.GetObjectCount(photograph, perimeter, AverageTreeSize);
        }

        /// <summary>
        /// Integer division: 9 trees with n = 2 gives 4, and n = 0 throws DivideByZeroException.
        /// </summary>
        public virtual int GetTrees(int n)
        {
            return GetTrees() / n;
        }

        [AlternativeImplementation("GetTrees")]
        public int GetTreesFromPhoto(int n)
        {
            return GetTreesFromPhoto() / n;
        }
    }
}
