/*
 * Doubles the stored area, so Area and GetTrees, which call GetArea, see the doubled value.
 */
namespace Lazy.Example
{
    public class LotSubclass : LotImplementation
    {
        public override float GetArea()
        {
            return 2 * base.GetArea();
        }
    }
}
