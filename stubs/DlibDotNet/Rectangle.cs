// Stand-in for DlibDotNet.Rectangle (DlibDotNet is not served): a rectangle given by its four edges,
// as FotoFace stores a face's bounding box and points.
namespace DlibDotNet
{
    public struct Rectangle
    {
        public Rectangle(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
    }
}
