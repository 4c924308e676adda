// Replacement of TiledSharp (TMX map reader): object groups and their objects (type, size, rotation, tile gid, properties).
using System;
using System.Xml.Linq;

namespace TiledSharp
{
    public class TmxObjectGroup : ITmxElement
    {
        public string Name { get; private set; }
        public PropertyDict Properties { get; private set; }
        public TmxObjectList Objects { get; private set; }

        internal TmxObjectGroup(XElement xObjectGroup)
        {
            Name = (string)xObjectGroup.Attribute("name");
            Properties = new PropertyDict(xObjectGroup.Element("properties"));
            Objects = new TmxObjectList();
            foreach (XElement e in xObjectGroup.Elements("object"))
                Objects.Add(new TmxObject(e));
        }

        public class TmxObjectList : TmxList<TmxObject> { }

        public class TmxObject : ITmxElement
        {
            public string Name { get; private set; }
            public string Type { get; private set; }
            public double X { get; private set; }
            public double Y { get; private set; }
            public double Width { get; private set; }
            public double Height { get; private set; }
            public double Rotation { get; private set; }
            public TmxLayerTile Tile { get; private set; }
            public PropertyDict Properties { get; private set; }

            internal TmxObject(XElement xObject)
            {
                Name = (string)xObject.Attribute("name") ?? "";
                // Falls back to the class attribute, which newer Tiled writes in place of type;
                // TiledSharp reads type only.
                Type = (string)xObject.Attribute("type") ?? (string)xObject.Attribute("class");
                X = (double)xObject.Attribute("x");
                Y = (double)xObject.Attribute("y");
                Width = (double?)xObject.Attribute("width") ?? 0.0;
                Height = (double?)xObject.Attribute("height") ?? 0.0;
                Rotation = (double?)xObject.Attribute("rotation") ?? 0.0;
                uint? gid = (uint?)xObject.Attribute("gid");
                if (gid != null)
                    Tile = new TmxLayerTile(gid.Value, (int)Math.Round(X), (int)Math.Round(Y));
                Properties = new PropertyDict(xObject.Element("properties"));
            }
        }
    }
}
