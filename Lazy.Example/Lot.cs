/*
 * Contract for a land lot: its area, a photograph, a bounding rectangle, a perimeter polygon and a
 * tree count.
 */
namespace Lazy.Example
{
    public interface Lot
    {
        float Area { get; set; }
        float GetArea();

        Image Photograph { get; set; }
        Rectangle MBR { get; set; }
        Polygon Perimeter { get; set; }
        int GetTrees();
    }
}
