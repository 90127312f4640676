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

        /// <summary>A one-pixel rectangle at a point (a landmark).</summary>
        public Rectangle(Point p) : this(p.X, p.Y, p.X, p.Y) { }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public Point TopLeft => new Point(Left, Top);
        public Point TopRight => new Point(Right, Top);
        public Point BottomLeft => new Point(Left, Bottom);
        public Point BottomRight => new Point(Right, Bottom);
    }
}
