/*
 * Plain holder for a capture format: bit depth, dimensions, stride, pixel format.
 */
using System.Drawing.Imaging;

namespace ARSS.Components
{
    public class CamVideoInfo
    {
        public int Bits;
        public int Width;
        public int Height;
        public int Stride;
        public PixelFormat VideoPixelFormat;
    }
}
