// Stand-in for the Unity engine: AssetBundle and AssetBundleManifest. A bundle file is a small JSON
// document naming its assets, {"assets":["name1","name2"]}; the manifest bundle also names every
// bundle, {"assets":["AssetBundleManifest"],"bundles":["characters",...]}, and its
// "AssetBundleManifest" asset is an AssetBundleManifest listing them. Any other asset loads as a
// blank placeholder of the requested type, named by the asset (as Resources does).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        const string ManifestAssetName = "AssetBundleManifest";

        [NonSerialized] string[] m_AssetNames;
        [NonSerialized] string[] m_BundleNames; // set only in the manifest bundle
        [NonSerialized] readonly Dictionary<(string, Type), Object> m_Loaded = new Dictionary<(string, Type), Object>();

        AssetBundle() { }

        /// <summary>Reads a bundle document; null when the bytes are not one.</summary>
        internal static AssetBundle FromDocument(byte[] bytes, string name)
        {
            if (bytes == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(bytes))
                {
                    JsonElement root = doc.RootElement;
                    if (root.ValueKind != JsonValueKind.Object
                        || !root.TryGetProperty("assets", out JsonElement assets)
                        || assets.ValueKind != JsonValueKind.Array)
                        return null;
                    var bundle = new AssetBundle { name = name };
                    bundle.m_AssetNames = assets.EnumerateArray().Select(e => e.GetString()).ToArray();
                    if (root.TryGetProperty("bundles", out JsonElement bundles) && bundles.ValueKind == JsonValueKind.Array)
                        bundle.m_BundleNames = bundles.EnumerateArray().Select(e => e.GetString()).ToArray();
                    return bundle;
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException)
            {
                return null;
            }
        }

        public string[] GetAllAssetNames() => (string[])m_AssetNames.Clone();

        public bool Contains(string name) => Find(name) != null;

        string Find(string name) =>
            m_AssetNames.FirstOrDefault(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase));

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        /// <summary>The named asset as the given type; null if the bundle has no such asset.</summary>
        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (type == null) throw new ArgumentNullException(nameof(type));
            string asset = Find(name);
            if (asset == null) return null;
            if (m_Loaded.TryGetValue((asset, type), out Object o) && o) return o;

            if (m_BundleNames != null && asset == ManifestAssetName)
            {
                if (!type.IsAssignableFrom(typeof(AssetBundleManifest))) return null;
                o = new AssetBundleManifest(m_BundleNames) { name = ManifestAssetName };
            }
            else o = Placeholder(asset, type);
            return m_Loaded[(asset, type)] = o;
        }

        // A blank asset of the requested type: a component on a prefab, a prefab, or an empty object.
        static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                var go = new GameObject(name);
                Engine.MakeAsset(go);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name);
                Engine.MakeAsset(go);
                return go.AddComponent(type);
            }
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        /// <summary>Releases the bundle; with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Loaded.Values) if (o) DestroyImmediate(o is Component c ? c.gameObject : o);
            }
            m_Loaded.Clear();
            DestroyImmediate(this);
        }
    }

    public class AssetBundleManifest : Object
    {
        [NonSerialized] readonly string[] m_Bundles;

        internal AssetBundleManifest(string[] bundles) { m_Bundles = bundles; }
        AssetBundleManifest() { m_Bundles = new string[0]; }

        /// <summary>The names of every bundle the manifest lists.</summary>
        public string[] GetAllAssetBundles() => (string[])m_Bundles.Clone();
    }
}
