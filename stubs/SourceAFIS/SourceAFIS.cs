// Stand-in for SourceAFIS (not served): the fingerprint engine is not rebuilt. A template keeps the
// image's size and pixels; the matcher scores 100 for the same image and 0 for any other.
using System;
using System.IO;
using System.Linq;

namespace SourceAFIS
{
    public class FingerprintImageOptions
    {
        public double Dpi { get; set; } = 500;
    }

    public class FingerprintImage
    {
        public FingerprintImage(int width, int height, byte[] pixels, FingerprintImageOptions options = null)
        {
            Width = width;
            Height = height;
            Pixels = pixels;
        }

        internal int Width { get; }
        internal int Height { get; }
        internal byte[] Pixels { get; }
    }

    public class FingerprintTemplate
    {
        private readonly byte[] data;

        public FingerprintTemplate(FingerprintImage image)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(image.Width);
            w.Write(image.Height);
            w.Write(image.Pixels);
            data = ms.ToArray();
        }

        public FingerprintTemplate(byte[] serialized)
        {
            data = serialized ?? throw new ArgumentNullException(nameof(serialized));
        }

        public byte[] ToByteArray() => (byte[])data.Clone();

        internal bool SameAs(FingerprintTemplate other) => data.SequenceEqual(other.data);
    }

    public class FingerprintMatcher
    {
        private readonly FingerprintTemplate probe;

        public FingerprintMatcher(FingerprintTemplate probe)
        {
            this.probe = probe;
        }

        public double Match(FingerprintTemplate candidate) => probe.SameAs(candidate) ? 100 : 0;
    }
}
