// Stand-in for the Unity engine: AssetBundle. Unity's binary bundle format is not rebuilt: a
// stand-in bundle is a plain text file, one asset per line, "<TypeName> <assetName>", for example
// "Sprite card_FE0001", "AudioClip bgm_menu" or "GameObject TargetCard" (blank lines are skipped).
// TypeName is an engine asset type (Sprite, Texture2D, AudioClip, TextAsset, Material, Font,
// GameObject...). Loading gives a blank placeholder asset of that type with that name; a
// GameObject is a prefab. The first asset listed is the bundle's main asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly List<KeyValuePair<Type, string>> entries = new List<KeyValuePair<Type, string>>();
        private Object[] assets;

        private AssetBundle()
        {
        }

        /// <summary>Reads a bundle file; null when there is no such file, as in Unity.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Read(File.ReadAllText(path), Path.GetFileName(path));
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null)
            {
                throw new ArgumentNullException("binary");
            }
            return Read(Encoding.UTF8.GetString(binary), "");
        }

        private static AssetBundle Read(string content, string bundleName)
        {
            AssetBundle bundle = new AssetBundle();
            bundle.name = bundleName;
            foreach (string raw in content.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                int space = line.IndexOf(' ');
                Type type = space > 0 ? AssetType(line.Substring(0, space)) : null;
                if (type == null)
                {
                    Debug.LogError("AssetBundle " + bundleName + ": not an asset line: " + line);
                    continue;
                }
                bundle.entries.Add(new KeyValuePair<Type, string>(type, line.Substring(space + 1).Trim()));
            }
            return bundle;
        }

        /// <summary>An engine asset type by its name (or full name); components are not assets.</summary>
        private static Type AssetType(string typeName)
        {
            return typeof(Object).Assembly.GetTypes().FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName)
                && typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        /// <summary>The assets, made once, when first asked for.</summary>
        private Object[] Assets()
        {
            if (assets == null)
            {
                assets = entries.Select(e => Make(e.Key, e.Value)).ToArray();
            }
            return assets;
        }

        private static Object Make(Type type, string assetName)
        {
            Object asset = type == typeof(GameObject) ? Engine.Prefab(assetName) : (Object)Activator.CreateInstance(type, true);
            asset.name = assetName;
            return asset;
        }

        public Object mainAsset
        {
            get { return Assets().FirstOrDefault(); }
        }

        public Object[] LoadAllAssets()
        {
            return (Object[])Assets().Clone();
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return Assets().OfType<T>().ToArray();
        }

        /// <summary>The asset of that name (case is ignored), or null.</summary>
        public Object LoadAsset(string name)
        {
            return Assets().FirstOrDefault(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Drops the bundle; with unloadAllLoadedObjects the assets loaded from it are destroyed
        /// too, else they stay.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && assets != null)
            {
                foreach (Object asset in assets)
                {
                    DestroyImmediate(asset);
                }
            }
            assets = null;
            entries.Clear();
            destroyed = true;
        }
    }
}
