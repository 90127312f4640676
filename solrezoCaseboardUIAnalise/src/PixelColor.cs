/*
 * Sequential-layout pixel record: X and Y position, then color bytes in blue, green, red, alpha
 * order.
 */
using System.Runtime.InteropServices;

namespace _solrezo.Caseboard.UI.Analise
{
    [StructLayout(LayoutKind.Sequential)]
    public struct PixelColor
    {
        public int X;
        public int Y;
        public byte Blue;
        public byte Green;
        public byte Red;
        public byte Alpha;
    }
}
