// Stand-in for DlibDotNet (not served), the members the UI calls. The face detector, landmark predictor and
// face-descriptor network are a recognition engine and are not rebuilt: the detector finds no face, so no
// landmark or descriptor is asked for. The rest does its work: images are held as bitmaps (loaded, cropped,
// drawn on), descriptors are compared by Euclidean length, and Chinese Whispers groups the pairs of faces.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using DlibDotNet.Dnn;

namespace DlibDotNet
{
    public struct Point
    {
        public Point(int x, int y) { X = x; Y = y; }
        public int X { get; }
        public int Y { get; }
    }

    public struct DPoint
    {
        public DPoint(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    public struct RgbPixel
    {
        public RgbPixel(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
    }

    public struct SamplePair
    {
        public SamplePair(uint index1, uint index2, double distance = 1) { Index1 = index1; Index2 = index2; Distance = distance; }
        public uint Index1 { get; }
        public uint Index2 { get; }
        public double Distance { get; }
    }

    /// <summary>An image, held as a 24-bit bitmap.</summary>
    public class Array2D<T> : IDisposable where T : struct
    {
        internal Array2D(Bitmap bitmap) { Bitmap = bitmap; }
        internal Bitmap Bitmap { get; }
        public int Rows => Bitmap.Height;
        public int Columns => Bitmap.Width;
        public void Dispose() => Bitmap.Dispose();
    }

    public class Matrix<T> : IDisposable where T : struct
    {
        private readonly T[] data;

        public Matrix(T[] array, int rows, int columns)
        {
            if (array.Length != rows * columns) throw new ArgumentException("The array does not hold rows x columns values.");
            data = (T[])array.Clone();
            Rows = rows;
            Columns = columns;
        }

        public Matrix(Array2D<T> array) { Image = new Bitmap(array.Bitmap); Rows = array.Rows; Columns = array.Columns; data = Array.Empty<T>(); }

        internal Bitmap Image { get; }
        public int Rows { get; }
        public int Columns { get; }
        public T this[int index] => data[index];

        public static Matrix<T> operator -(Matrix<T> a, Matrix<T> b)
        {
            if (a.Rows != b.Rows || a.Columns != b.Columns) throw new ArgumentException("The matrices differ in size.");
            var r = new T[a.data.Length];
            for (int i = 0; i < r.Length; i++) r[i] = (T)(object)((float)(object)a.data[i] - (float)(object)b.data[i]);
            return new Matrix<T>(r, a.Rows, a.Columns);
        }

        internal float Norm() => (float)Math.Sqrt(data.Sum(v => { var f = (float)(object)v; return f * f; }));

        public void Dispose() => Image?.Dispose();
    }

    public class ChipDetails
    {
        internal ChipDetails(Rectangle rect) { Rect = rect; }
        internal Rectangle Rect { get; }
    }

    public class FullObjectDetection : IDisposable
    {
        private readonly Point[] parts;
        internal FullObjectDetection(Rectangle rect, Point[] parts) { Rect = rect; this.parts = parts; }
        public Rectangle Rect { get; }
        public uint Parts => (uint)parts.Length;
        public Point GetPart(uint index) => parts[index];
        public void Dispose() { }
    }

    public class FrontalFaceDetector : IDisposable
    {
        /// <summary>The face-detection engine is not rebuilt: no face is found.</summary>
        public Rectangle[] Operator<T>(Array2D<T> image, double threshold = 0) where T : struct => Array.Empty<Rectangle>();
        public void Dispose() { }
    }

    public class ShapePredictor : IDisposable
    {
        public static ShapePredictor Deserialize(string path)
        {
            if (!System.IO.File.Exists(path)) throw new System.IO.FileNotFoundException("Model file not found", path);
            return new ShapePredictor();
        }

        /// <summary>The landmark model is not rebuilt: a face gets no landmark.</summary>
        public FullObjectDetection Detect<T>(Array2D<T> image, Rectangle rect) where T : struct => new FullObjectDetection(rect, Array.Empty<Point>());
        public void Dispose() { }
    }

    public static class Dlib
    {
        public static FrontalFaceDetector GetFrontalFaceDetector() => new FrontalFaceDetector();

        public static Array2D<T> LoadImage<T>(string path) where T : struct
        {
            using var loaded = new Bitmap(path);
            return new Array2D<T>(loaded.Clone(new System.Drawing.Rectangle(0, 0, loaded.Width, loaded.Height), PixelFormat.Format24bppRgb));
        }

        /// <summary>Rows of 3-byte pixels, each row <paramref name="steps"/> bytes long.</summary>
        public static Array2D<T> LoadImageData<T>(byte[] data, uint rows, uint columns, uint steps) where T : struct
        {
            var bmp = new Bitmap((int)columns, (int)rows, PixelFormat.Format24bppRgb);
            var bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            for (int y = 0; y < rows; y++)
                Marshal.Copy(data, (int)(y * steps), bd.Scan0 + y * bd.Stride, (int)columns * 3);
            bmp.UnlockBits(bd);
            return new Array2D<T>(bmp);
        }

        public static void DrawRectangle<T>(Array2D<T> image, Rectangle rect, RgbPixel color, uint thickness = 1) where T : struct
        {
            using var g = Graphics.FromImage(image.Bitmap);
            using var pen = new Pen(Color.FromArgb(color.Red, color.Green, color.Blue), thickness);
            g.DrawRectangle(pen, rect.Left, rect.Top, Math.Max(1, rect.Right - rect.Left), Math.Max(1, rect.Bottom - rect.Top));
        }

        public static ChipDetails GetFaceChipDetails(FullObjectDetection detection, uint size = 200, double padding = 0.2) => new ChipDetails(detection.Rect);

        public static Array2D<T> ExtractImageChip<T>(Array2D<T> image, ChipDetails chip) where T : struct =>
            Crop(image, chip.Rect.Left, chip.Rect.Top, chip.Rect.Right - chip.Rect.Left, chip.Rect.Bottom - chip.Rect.Top);

        /// <summary>The part of the image from the first corner, <paramref name="columns"/> wide and <paramref name="rows"/> high.</summary>
        public static Array2D<T> ExtractImage4Points<T>(Array2D<T> image, DPoint[] points, int columns, int rows) where T : struct =>
            Crop(image, (int)points[0].X, (int)points[0].Y, columns, rows);

        private static Array2D<T> Crop<T>(Array2D<T> image, int x, int y, int width, int height) where T : struct
        {
            var r = System.Drawing.Rectangle.Intersect(new System.Drawing.Rectangle(x, y, Math.Max(1, width), Math.Max(1, height)),
                new System.Drawing.Rectangle(0, 0, image.Columns, image.Rows));
            return new Array2D<T>(image.Bitmap.Clone(r, PixelFormat.Format24bppRgb));
        }

        public static float Length(Matrix<float> matrix) => matrix.Norm();

        /// <summary>
        /// Groups the nodes joined by the edges: every node starts in a group of its own, then, for the given
        /// number of passes over the nodes, takes the group most of its neighbours are in.
        /// </summary>
        public static void ChineseWhispers(IEnumerable<SamplePair> edges, uint iterations, out uint numberOfClusters, out uint[] labels)
        {
            var list = edges.ToList();
            int n = list.Count == 0 ? 0 : (int)list.Max(e => Math.Max(e.Index1, e.Index2)) + 1;
            var neighbours = Enumerable.Range(0, n).Select(_ => new List<(int, double)>()).ToArray();
            foreach (var e in list)
            {
                neighbours[e.Index1].Add(((int)e.Index2, e.Distance));
                if (e.Index1 != e.Index2) neighbours[e.Index2].Add(((int)e.Index1, e.Distance));
            }
            var label = Enumerable.Range(0, n).Select(i => (uint)i).ToArray();
            var random = new Random(0);
            for (uint it = 0; it < iterations * n; it++)
            {
                int node = random.Next(n);
                if (neighbours[node].Count == 0) continue;
                label[node] = neighbours[node].GroupBy(x => label[x.Item1]).OrderByDescending(g => g.Sum(x => x.Item2)).First().Key;
            }
            var numbering = new Dictionary<uint, uint>();
            labels = label.Select(l => numbering.TryGetValue(l, out var k) ? k : numbering[l] = (uint)numbering.Count).ToArray();
            numberOfClusters = (uint)numbering.Count;
        }
    }
}

namespace DlibDotNet.Dnn
{
    public class OutputLabels<T> : List<T>, IDisposable
    {
        public void Dispose() { }
    }

    public class LossMetric : IDisposable
    {
        public static LossMetric Deserialize(string path)
        {
            if (!System.IO.File.Exists(path)) throw new System.IO.FileNotFoundException("Model file not found", path);
            return new LossMetric();
        }

        /// <summary>The descriptor network is not rebuilt: it gives no descriptor.</summary>
        public OutputLabels<Matrix<float>> Operator(IEnumerable<Matrix<RgbPixel>> images) => new OutputLabels<Matrix<float>>();
        public void Dispose() { }
    }
}

namespace DlibDotNet.Extensions
{
    public static class BitmapExtensions
    {
        public static Bitmap ToBitmap<T>(this Array2D<T> image) where T : struct => new Bitmap(image.Bitmap);
    }
}
