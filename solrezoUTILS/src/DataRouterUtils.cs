/*
 * Byte-array helpers: one joins two arrays, another drains a stream into an array sized exactly to
 * the data read, restoring a seekable stream's position afterwards.
 */
using System;
using System.IO;

namespace _solrezo.UTILS
{
    public static class DataRouterUtils
    {
        public static byte[] MergeByteArray(byte[] a, byte[] b)
        {
            int tamA = a.Length;
            // Array.Resize builds a new array holding a's bytes, so the caller's array is
            // untouched. With a of 3 bytes and b of 2, the result has 5 bytes and b starts at
            // index 3.
            Array.Resize(ref a, tamA +  b.Length);
            Array.Copy(b, 0, a, tamA, b.Length);
            return a;
        }

        public static byte[] ToByteArray(object objectType)
        {
            // Null input gives null, not an empty array.
            if (objectType == null)
                return null;
            using (MemoryStream ms = new MemoryStream())
            {
                return StreamToBytes(ms);
            }
        }
        public static byte[] StreamToBytes(Stream stream)
        {
            long originalPosition = 0;
            // Seekable streams are read from the start and restored in the finally block; other
            // streams are read from their current position.
            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }
            try
            {
                byte[] readBuffer = new byte[4096];
                int totalBytesRead = 0;
                int bytesRead;
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;
                    if (totalBytesRead == readBuffer.Length)
                    {
                        // A full buffer is probed with one ReadByte. With 4096 bytes read and one
                        // more present, the buffer doubles to 8192, the probed byte goes to index
                        // 4096 and the count becomes 4097.
                        int nextByte = stream.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }
                byte[] buffer = readBuffer;
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = originalPosition;
                }
            }
        }
    }
}
