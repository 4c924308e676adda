// Replacement of TiledSharp (TMX map reader): tile layers, their data in csv, base64 (plain, gzip, zlib) or <tile> elements.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;

namespace TiledSharp
{
    public class TmxLayer : ITmxElement
    {
        public string Name { get; private set; }
        public TmxLayerTileList Tiles { get; private set; }
        public PropertyDict Properties { get; private set; }

        internal TmxLayer(XElement xLayer, int mapWidth, int mapHeight)
        {
            Name = (string)xLayer.Attribute("name");
            int width = (int?)xLayer.Attribute("width") ?? mapWidth;
            Properties = new PropertyDict(xLayer.Element("properties"));
            Tiles = new TmxLayerTileList();
            List<uint> gids = ReadGids(xLayer.Element("data"));
            // The tile count follows the data, not width times height, and mapHeight is unused;
            // TiledSharp reads exactly width times height tiles.
            for (int i = 0; i < gids.Count; i++)
                Tiles.Add(new TmxLayerTile(gids[i], i % width, i / width));
        }

        static List<uint> ReadGids(XElement xData)
        {
            List<uint> gids = new List<uint>();
            string encoding = (string)xData.Attribute("encoding");
            if (encoding == "csv")
            {
                foreach (string s in xData.Value.Split(new[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    gids.Add(uint.Parse(s));
            }
            else if (encoding == "base64")
            {
                Stream stream = new MemoryStream(Convert.FromBase64String(xData.Value.Trim()));
                string compression = (string)xData.Attribute("compression");
                if (compression == "gzip") stream = new GZipStream(stream, CompressionMode.Decompress);
                else if (compression == "zlib") stream = new ZLibStream(stream, CompressionMode.Decompress);
                else if (compression != null) throw new NotSupportedException("TMX compression " + compression);
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    byte[] buf;
                    while ((buf = reader.ReadBytes(4)).Length == 4)
                        gids.Add(BitConverter.ToUInt32(buf, 0));
                }
            }
            else if (encoding == null)
            {
                foreach (XElement t in xData.Elements("tile"))
                    gids.Add((uint?)t.Attribute("gid") ?? 0);
            }
            else throw new NotSupportedException("TMX encoding " + encoding);
            return gids;
        }
    }

    public class TmxLayerTileList : List<TmxLayerTile> { }

    public class TmxLayerTile
    {
        public int Gid { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }

        // The top bits of a stored gid are flip/rotation flags.
        internal TmxLayerTile(uint id, int x, int y)
        {
            // The flags are dropped, so 0x80000005 gives Gid 5; TiledSharp keeps three of them as
            // flip properties.
            Gid = (int)(id & 0x0FFFFFFFu);
            X = x;
            Y = y;
        }
    }
}
