// Stand-in for Unity's Texture and Texture2D: a size only; reading the (blank) screen keeps it black and EncodeToPNG gives a black PNG of that size.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Unity copies this screen rectangle into the texture at destX, destY. Here all three
        /// arguments are ignored and no pixel ever changes.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Unity uploads changed pixels to the graphics card here. This stub has no pixels to
        /// upload, so the call does nothing.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width);
            int h = Math.Max(1, height);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);

            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)w);
            WriteBigEndian(header, 4, (uint)h);
            header[8] = 8;   // bit depth
            header[9] = 2;   // colour type: RGB
            WriteChunk(png, "IHDR", header);

            MemoryStream data = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 3];   // filter byte 0, then black pixels
                for (int y = 0; y < h; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream output, string type, byte[] body)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)body.Length);
            output.Write(length, 0, 4);
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            output.Write(typeBytes, 0, 4);
            output.Write(body, 0, body.Length);
            uint crc = Crc32(Crc32(0xFFFFFFFFu, typeBytes), body) ^ 0xFFFFFFFFu;
            byte[] crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, crc);
            output.Write(crcBytes, 0, 4);
        }

        private static uint Crc32(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }

        private static void WriteBigEndian(byte[] target, int index, uint value)
        {
            target[index] = (byte)(value >> 24);
            target[index + 1] = (byte)(value >> 16);
            target[index + 2] = (byte)(value >> 8);
            target[index + 3] = (byte)value;
        }
    }
}
