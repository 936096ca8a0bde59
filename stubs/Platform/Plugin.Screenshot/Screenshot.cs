// Stand-in for Plugin.Screenshot. Nothing draws the screen, so a capture is an empty picture: a
// 1x1 transparent PNG built here (signature, IHDR, zlib-compressed IDAT, IEND, each chunk with its
// CRC-32).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;

namespace Plugin.Screenshot
{
    public static class CrossScreenshot
    {
        public static ScreenshotImplementation Current { get; } = new ScreenshotImplementation();
    }

    public class ScreenshotImplementation
    {
        /// <summary>
        /// The real plugin captures what is on the screen; here every capture is the same one-pixel
        /// picture, whatever the screen size.
        /// </summary>
        public Task<byte[]> CaptureAsync() => Task.FromResult(EmptyPng(1, 1));

        static byte[] EmptyPng(int width, int height)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8; // bit depth
            header[9] = 6; // colour type RGBA
            Chunk(png, "IHDR", header);
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++)
                    zlib.Write(new byte[1 + 4 * width]); // filter byte 0, then transparent pixels
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typed, 0);
            data.CopyTo(typed, 4);
            var number = new byte[4];
            BigEndian(number, 0, (uint)data.Length);
            png.Write(number);
            png.Write(typed);
            BigEndian(number, 0, Crc32(typed));
            png.Write(number);
        }

        static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }

        static void BigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
