// Stand-in for Unity's Resources (UnityEngine.CoreModule): loads prefabs and ScriptableObjects from JSON and TextAssets from plain files under Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            var type = systemTypeInstance ?? typeof(Object);
            // Any file with a matching name is read as text, whatever its extension. Unity imports
            // only text-like extensions as TextAsset; files such as images become other asset
            // types there.
            if (type == typeof(TextAsset)) return LoadText(path, FindFile(path, true));
            var json = FindFile(path + ".json", false);
            if (json == null)
            {
                if (type == typeof(Object)) { var any = FindFile(path, true); if (any != null) return LoadText(path, any); }
                return null;
            }
            if (type == typeof(Object) && !PrefabLoader.IsAsset(json)) return LoadText(path, json);
            var asset = LoadJson(path, json);
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var result = new List<Object>();
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var dir = FindDir(path);
            if (dir == null)
            {
                var single = Load(path, systemTypeInstance);
                if (single != null) result.Add(single);
                return result.ToArray();
            }
            var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal);
            foreach (var file in files)
            {
                var rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                var noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                bool json = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase);
                Object o = systemTypeInstance == typeof(TextAsset) ? LoadText(noExt, file)
                    : json ? Load(noExt, systemTypeInstance) : systemTypeInstance == typeof(Object) ? LoadText(noExt, file) : null;
                if (o != null && systemTypeInstance.IsInstanceOfType(o)) result.Add(o);
            }
            return result.ToArray();
        }

        static Object LoadText(string path, string file)
        {
            if (file == null) return null;
            Object o;
            if (cache.TryGetValue("text:" + file, out o)) return o;
            var t = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            cache["text:" + file] = t;
            return t;
        }

        static Object LoadJson(string path, string file)
        {
            Object o;
            if (cache.TryGetValue("json:" + file, out o)) return o;
            try
            {
                o = PrefabLoader.Load(path, File.ReadAllText(file), asset => cache["json:" + file] = asset);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: cannot load '" + path + "': " + e.Message);
                o = null;
            }
            cache["json:" + file] = o;
            return o;
        }

        // Finds Resources/<path> (case-insensitive fallback); with anyExtension, a file whose name without extension matches.
        static string FindFile(string path, bool anyExtension)
        {
            var dir = FindDir(Path.GetDirectoryName(path)?.Replace('\\', '/') ?? "");
            if (dir == null) return null;
            var name = Path.GetFileName(path);
            var files = Directory.GetFiles(dir);
            Func<string, string> key = f => anyExtension ? Path.GetFileNameWithoutExtension(f) : Path.GetFileName(f);
            return files.Where(f => key(f) == name).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
                ?? files.Where(f => string.Equals(key(f), name, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        static string FindDir(string rel)
        {
            var dir = Root;
            if (!Directory.Exists(dir)) return null;
            foreach (var part in rel.Split('/'))
            {
                if (part.Length == 0) continue;
                var exact = Path.Combine(dir, part);
                if (Directory.Exists(exact)) { dir = exact; continue; }
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return dir;
        }

        internal static void Reset() { cache.Clear(); }
    }
}
