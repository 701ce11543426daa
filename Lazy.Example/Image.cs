/*
 * Empty placeholder class for a lot's photograph; it holds no data.
 */
namespace Lazy.Example
{
    public class Image
    {
        public Image()
        {
        }
    }
}
