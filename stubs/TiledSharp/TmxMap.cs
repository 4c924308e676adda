// Replacement of TiledSharp (TMX map reader), in the shape of the game's fork: a map parsed from its XML text.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace TiledSharp
{
    public class TmxMap
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int TileWidth { get; private set; }
        public int TileHeight { get; private set; }
        public PropertyDict Properties { get; private set; }
        public TmxTilesetList Tilesets { get; private set; }
        public TmxLayerList Layers { get; private set; }
        public TmxObjectGroupList ObjectGroups { get; private set; }

        // dir is the folder of the map file: external tilesets (<tileset source>) are read from it.
        public TmxMap(string xmlText, string dir)
        {
            XElement xMap = XDocument.Parse(xmlText).Element("map");
            Width = (int)xMap.Attribute("width");
            Height = (int)xMap.Attribute("height");
            TileWidth = (int)xMap.Attribute("tilewidth");
            TileHeight = (int)xMap.Attribute("tileheight");
            Properties = new PropertyDict(xMap.Element("properties"));
            Tilesets = new TmxTilesetList();
            foreach (XElement e in xMap.Elements("tileset"))
                Tilesets.Add(new TmxTileset(e, dir));
            Layers = new TmxLayerList();
            foreach (XElement e in xMap.Elements("layer"))
                Layers.Add(new TmxLayer(e, Width, Height));
            ObjectGroups = new TmxObjectGroupList();
            foreach (XElement e in xMap.Elements("objectgroup"))
                ObjectGroups.Add(new TmxObjectGroup(e));
        }
    }

    public interface ITmxElement
    {
        string Name { get; }
    }

    // Elements in file order, indexable by position and by name (the first of that name).
    public class TmxList<T> : List<T> where T : class, ITmxElement
    {
        public T this[string name]
        {
            get
            {
                T item = Find(x => x.Name == name);
                if (item == null) throw new KeyNotFoundException(name);
                return item;
            }
        }
    }

    public class TmxTilesetList : TmxList<TmxTileset> { }
    public class TmxLayerList : TmxList<TmxLayer> { }
    public class TmxObjectGroupList : TmxList<TmxObjectGroup> { }

    public class PropertyDict : Dictionary<string, string>
    {
        public PropertyDict(XContainer xmlProp)
        {
            if (xmlProp == null) return;
            foreach (XElement p in xmlProp.Elements("property"))
                this[(string)p.Attribute("name")] = (string)p.Attribute("value") ?? p.Value;
        }
    }

    public class TmxTileset : ITmxElement
    {
        public int FirstGid { get; private set; }
        public string Name { get; private set; }
        public int TileWidth { get; private set; }
        public int TileHeight { get; private set; }
        public TmxImage Image { get; private set; }
        public PropertyDict Properties { get; private set; }

        internal TmxTileset(XElement xTileset, string dir)
        {
            FirstGid = (int)xTileset.Attribute("firstgid");
            string source = (string)xTileset.Attribute("source");
            if (source != null)
                xTileset = XDocument.Load(Path.Combine(dir, source)).Element("tileset");
            Name = (string)xTileset.Attribute("name");
            TileWidth = (int)xTileset.Attribute("tilewidth");
            TileHeight = (int)xTileset.Attribute("tileheight");
            XElement xImage = xTileset.Element("image");
            if (xImage != null) Image = new TmxImage(xImage);
            Properties = new PropertyDict(xTileset.Element("properties"));
        }
    }

    public class TmxImage
    {
        public string Source { get; private set; }
        public int? Width { get; private set; }
        public int? Height { get; private set; }

        internal TmxImage(XElement xImage)
        {
            // Kept as written, relative to the map or tileset file; TiledSharp joins it with that
            // file's folder.
            Source = (string)xImage.Attribute("source");
            Width = (int?)xImage.Attribute("width");
            Height = (int?)xImage.Attribute("height");
        }
    }
}
