// Stand-in for the Unity engine (not Unity's code): the assets the game's scripts load or make:
// sprites, textures, text, fonts and sound clips, Resources and WWW over local files.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// A PNG's size from its header; null for other data.
        /// </summary>
        internal static Texture2D FromPng(byte[] data)
        {
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return null;
            return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
        }

        private static int BigEndian(byte[] data, int at)
        {
            return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
        }
    }

    /// <summary>
    /// A rectangle of a texture; its bounds are its size in units (pixels over pixelsPerUnit)
    /// around the pivot.
    /// </summary>
    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            Vector3 centre = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { bounds = new Bounds(centre, size) };
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Assets under Resources/ beside the program: text from .csv or .txt, sprites from .png at 100
    /// pixels a unit. Each path is loaded once.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object asset))
            {
                asset = Read<T>(Path.Combine(AppContext.BaseDirectory, "Resources", path));
                loaded[key] = asset;
            }
            return asset as T;
        }

        private static Object Read<T>(string file)
        {
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string extension in new[] { ".csv", ".txt" })
                    if (File.Exists(file + extension)) return new TextAsset { bytes = File.ReadAllBytes(file + extension) };
            }
            else if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
            {
                Texture2D texture = Texture2D.FromPng(File.ReadAllBytes(file + ".png"));
                return texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    /// <summary>
    /// Reads a local file (a path or a file:// address) at once; there is no network, so any other
    /// address ends with an error.
    /// </summary>
    public class WWW
    {
        public string error { get; private set; }
        public Texture2D texture { get; private set; }

        public WWW(string url)
        {
            string path = url != null && url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            if (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path) || !File.Exists(path))
            {
                error = "Cannot resolve destination host";
                return;
            }
            texture = Texture2D.FromPng(File.ReadAllBytes(path));
            if (texture == null) error = "Not an image";
        }
    }
}
