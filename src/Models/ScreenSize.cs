/*
 * Keeps the width and height given to its constructor in private fields.
 */
namespace JalveTo.Models
{
    class ScreenSize
    {
        private int Width;
        private int Height;

        public ScreenSize(int w, int h)
        {
            Width = w;
            Height = h;
        }
    }
}
