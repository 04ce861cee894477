// The lobby's image notice (Lobby_Image_Notice): the XML that notice_xml (216) hands out, and its banner image, served
// by the patch file server under /notice/. The second banner names an outside address that can't be reached, so the
// client skips it as its code does.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServer
{
    public static class Notice
    {
        public const int Width = 576, Height = 864;   // the size Lobby_Image_Notice shows a banner at

        // One element a line, as the banner file is written (the client's reader needs the space between the elements).
        public static readonly string Xml = "<BannerInfo>\n" +
            "  <Banner>\n    <FileName>http://127.0.0.1:8111/notice/notice_01.png</FileName>\n    <LinkUrl>127.0.0.1:8111/notice/event.html</LinkUrl>\n  </Banner>\n" +
            "  <Banner>\n    <FileName>http://images.example/notice/notice_02.png</FileName>\n    <LinkUrl>http://images.example/notice/event.html</LinkUrl>\n  </Banner>\n</BannerInfo>\n";

        // The body for a path on the patch server, or null.
        public static byte[] Get(string strPath)
        {
            return strPath == "/notice/notice_01.png" ? Png(Width, Height) : null;
        }

        // A plain black PNG of that size (8-bit RGB).
        static byte[] Png(int w, int h)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var head = new List<byte>(BigEndian(w));
            head.AddRange(BigEndian(h));
            head.AddRange(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", head);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void Chunk(Stream s, string strType, IEnumerable<byte> data)
        {
            var body = new List<byte>(Encoding.ASCII.GetBytes(strType));
            body.AddRange(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
            s.Write(BigEndian(body.Count - 4), 0, 4);
            s.Write(body.ToArray(), 0, body.Count);
            s.Write(BigEndian((int)~crc), 0, 4);
        }
    }
}
