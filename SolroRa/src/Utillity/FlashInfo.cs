using System;
using System.IO;
using System.IO.Compression;

namespace SolroRa.Utillity
{
    public class FlashInfo
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public FlashInfo(string path)
        {
            byte[] file = File.ReadAllBytes(path);
            string sig = System.Text.Encoding.ASCII.GetString(file, 0, 3);
            byte[] body;
            if (sig == "FWS") body = file;
            else if (sig == "CWS")
            {
                // zlib stream after the 8-byte header: skip its 2-byte zlib header.
                using (var ds = new DeflateStream(new MemoryStream(file, 10, file.Length - 10), CompressionMode.Decompress))
                using (var ms = new MemoryStream())
                {
                    ms.Write(file, 0, 8);
                    byte[] buf = new byte[64];
                    int n = ds.Read(buf, 0, buf.Length);
                    ms.Write(buf, 0, n);
                    body = ms.ToArray();
                }
            }
            else throw new InvalidDataException("not a swf file: " + path);
            // RECT at byte 8: 5 bits nbits, then xmin, xmax, ymin, ymax of nbits each, in twips.
            int bitPos = 8 * 8;
            Func<int, int> read = count =>
            {
                int v = 0;
                for (int i = 0; i < count; i++, bitPos++) v = (v << 1) | ((body[bitPos >> 3] >> (7 - (bitPos & 7))) & 1);
                return v;
            };
            int nbits = read(5);
            int xmin = read(nbits), xmax = read(nbits), ymin = read(nbits), ymax = read(nbits);
            Width = (xmax - xmin) / 20;
            Height = (ymax - ymin) / 20;
        }
    }
}
