// Stand-in for Tesseract (not served): the OCR engine is not rebuilt. Images are opened as the code asks,
// and a processed page holds no recognised text.
using System;
using System.IO;

namespace Tesseract
{
    public enum EngineMode { TesseractOnly, LstmOnly, TesseractAndLstm, Default }

    public class Pix : IDisposable
    {
        public static Pix LoadFromFile(string filename)
        {
            if (!File.Exists(filename)) throw new IOException("Failed to load image: " + filename);
            return new Pix();
        }

        public void Dispose() { }
    }

    public static class PixConverter
    {
        public static Pix ToPix(System.Drawing.Bitmap img) => new Pix();
    }

    public class Page : IDisposable
    {
        public string GetText() => string.Empty;

        public void Dispose() { }
    }

    public class TesseractEngine : IDisposable
    {
        public TesseractEngine(string datapath, string language, EngineMode engineMode) { }

        public Page Process(Pix image) => new Page();

        public void Dispose() { }
    }
}
