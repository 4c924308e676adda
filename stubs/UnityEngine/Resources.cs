// Stand-in for the Unity engine: Resources (host prefabs and files under Application.dataPath/Resources), TextAsset, Texture2D, Sprite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public byte[] bytes { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] textExt = { ".txt", ".xml", ".tmx", ".json", ".bytes", ".csv" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, Object[]> cache = new Dictionary<string, Object[]>();
        const int Cell = 64;

        internal static void Clear() { cache.Clear(); }

        public static Object Load(string path)
        {
            GameObject prefab;
            if (Host.prefabs.TryGetValue(path, out prefab)) return prefab;
            Object[] all = FileAssets(path);
            return all.Length > 0 ? all[0] : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite))
            {
                Object[] all = FileAssets(path);
                Texture2D tex = all.Length > 0 ? all[0] as Texture2D : null;
                if (tex == null) return null;
                string key = Key(path) + "#sprite";
                Object[] s;
                // Any image gives a sprite covering the whole texture here, whatever its import
                // settings, while Unity returns a sprite only from a texture imported as one.
                if (!cache.TryGetValue(key, out s)) cache[key] = s = new Object[] { MakeSprite(tex, tex.name, new Rect(0, 0, tex.width, tex.height)) };
                return (T)s[0];
            }
            Object o = Load(path);
            if (o is GameObject && typeof(Component).IsAssignableFrom(typeof(T))) return ((GameObject)o).GetComponent<T>();
            return o as T;
        }

        // An image: its Texture2D, then its sprites cut in 64x64 cells from the top left, row by row.
        // A folder: everything in it.
        public static Object[] LoadAll(string path)
        {
            string dir = Resolve(path, true);
            if (dir == null) return FileAssets(path, true);
            List<Object> r = new List<Object>();
            string rel = path.TrimEnd('/');
            foreach (string f in Directory.GetFiles(dir))
                if (!f.EndsWith(".meta")) r.AddRange(FileAssets(rel + "/" + Path.GetFileNameWithoutExtension(f), true));
            foreach (KeyValuePair<string, GameObject> p in Host.prefabs)
                if (p.Key.StartsWith(rel + "/", StringComparison.OrdinalIgnoreCase)) r.Add(p.Value);
            return r.ToArray();
        }

        static string Key(string path) { return path.ToLowerInvariant(); }

        static Object[] FileAssets(string path, bool withSprites = false)
        {
            string key = Key(path) + (withSprites ? "#all" : "");
            Object[] r;
            if (cache.TryGetValue(key, out r)) return r;
            if (withSprites)
            {
                Object[] main = FileAssets(path);
                Texture2D tex = main.Length > 0 ? main[0] as Texture2D : null;
                List<Object> l = new List<Object>(main);
                // Unity returns the sprites set in the texture's import settings, which this stub
                // ignores; a strip narrower than a cell at the right or bottom gets no sprite.
                if (tex != null)
                    for (int y = 0, i = 0; y + Cell <= tex.height; y += Cell)
                        for (int x = 0; x + Cell <= tex.width; x += Cell, i++)
                            l.Add(MakeSprite(tex, tex.name + "_" + i, new Rect(x, tex.height - y - Cell, Cell, Cell)));
                return cache[key] = l.ToArray();
            }
            string file = Resolve(path, false);
            r = new Object[0];
            if (file != null)
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                string name = Path.GetFileNameWithoutExtension(file);
                byte[] data = File.ReadAllBytes(file);
                if (Array.IndexOf(textExt, ext) >= 0) r = new Object[] { new TextAsset { name = name, bytes = data } };
                else if (Array.IndexOf(imageExt, ext) >= 0)
                {
                    int w, h;
                    // Only the pixel size is taken, from the image header, while a Unity Texture2D
                    // also holds the pixels; an unrecognized header leaves 0 by 0.
                    ImageSize(data, out w, out h);
                    r = new Object[] { new Texture2D(w, h) { name = name } };
                }
            }
            return cache[key] = r;
        }

        static Sprite MakeSprite(Texture2D tex, string name, Rect rect) { return new Sprite { name = name, texture = tex, rect = rect }; }

        // Finds Resources/<path>.* (or the folder Resources/<path>), names compared without case as Unity does.
        static string Resolve(string path, bool folder)
        {
            string cur = Path.Combine(Application.dataPath, "Resources");
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(cur)) return null;
                bool last = i == parts.Length - 1;
                string next = null;
                if (!last || folder)
                {
                    foreach (string d in Directory.GetDirectories(cur))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                }
                else
                {
                    foreach (string f in Directory.GetFiles(cur))
                        if (!f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase)) { next = f; break; }
                }
                if (next == null) return null;
                cur = next;
            }
            return parts.Length == 0 && !folder ? null : cur;
        }

        static void ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return;
            }
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) { i++; continue; }
                int m = d[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return;
                }
                i += 2 + ((d[i + 2] << 8) | d[i + 3]);
            }
        }
    }
}
