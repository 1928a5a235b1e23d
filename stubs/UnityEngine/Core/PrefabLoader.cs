// Stand-in for Unity's asset deserialization (UnityEngine.CoreModule): builds prefab GameObjects and ScriptableObjects from the JSON resource format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static readonly string[] reserved = { "type", "enabled" };

        class Context { public GameObject root; public string path; }

        internal static Object Load(string path, string text, Action<Object> register)
        {
            using (var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                var e = doc.RootElement;
                var ctx = new Context { path = path };
                string shortName = path.Substring(path.LastIndexOf('/') + 1);
                if (!e.TryGetProperty("components", out _) && !e.TryGetProperty("children", out _) && e.TryGetProperty("type", out var tn))
                {
                    var type = ResolveType(tn.GetString());
                    if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                        throw new Exception("unknown ScriptableObject type '" + tn.GetString() + "'");
                    var so = ScriptableObject.CreateInstance(type);
                    so.name = shortName;
                    register(so);
                    SetMembers(so, e, ctx, reserved);
                    return so;
                }
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root;
                var prev = Lifecycle.creatingAsset;
                Lifecycle.creatingAsset = true;
                try { root = Build(e, shortName, pending); }
                finally { Lifecycle.creatingAsset = prev; }
                ctx.root = root;
                register(root);
                foreach (var p in pending) SetMembers(p.Key, p.Value, ctx, reserved);
                return root;
            }
        }

        static readonly string[] assetKeys = { "type", "components", "children", "name", "tag", "layer", "active", "position", "rotation", "scale" };

        // Whether a JSON file is a prefab/ScriptableObject (otherwise an untyped Load gives it as a TextAsset).
        internal static bool IsAsset(string file)
        {
            try
            {
                using (var doc = JsonDocument.Parse(System.IO.File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                    return doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.EnumerateObject().Any(p => assetKeys.Contains(p.Name));
            }
            catch (JsonException) { return false; }
        }

        static GameObject Build(JsonElement e, string defaultName, List<KeyValuePair<Component, JsonElement>> pending)
        {
            var go = new GameObject(Str(e, "name") ?? defaultName);
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out var layer))
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : Layer(layer.GetString());
            if (e.TryGetProperty("active", out var active)) go.activeFlag = active.GetBoolean();
            if (e.TryGetProperty("position", out var pos)) go.tr.localPos = (Vector3)Convert(pos, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out var rot)) go.tr.localRot = Quaternion.Euler((Vector3)Convert(rot, typeof(Vector3), null));
            if (e.TryGetProperty("scale", out var scale)) go.tr.localScl = (Vector3)Convert(scale, typeof(Vector3), null);
            if (e.TryGetProperty("components", out var comps))
            {
                foreach (var ce in comps.EnumerateArray())
                {
                    var typeName = Str(ce, "type");
                    var type = ResolveType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogWarning("Resources: unknown component type '" + typeName + "' on " + go.name);
                        continue;
                    }
                    var c = go.AddComponent(type);
                    if (c == null) continue;
                    if (ce.TryGetProperty("enabled", out var en))
                    {
                        if (c is Behaviour b) b.enabledFlag = en.GetBoolean();
                        else SetMember(c, "enabled", en, null);
                    }
                    pending.Add(new KeyValuePair<Component, JsonElement>(c, ce));
                }
            }
            if (e.TryGetProperty("children", out var children))
            {
                foreach (var ch in children.EnumerateArray())
                {
                    var child = Build(ch, "GameObject", pending);
                    child.tr.parentTransform = go.tr;
                    go.tr.children.Add(child.tr);
                }
            }
            return go;
        }

        static string Str(JsonElement e, string name)
        {
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        internal static Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type t;
            if (typeCache.TryGetValue(name, out t)) return t;
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (!asms.Any(a => a.GetName().Name == "Game"))
            {
                try { Assembly.Load("Game"); asms = AppDomain.CurrentDomain.GetAssemblies(); } catch { }
            }
            foreach (var a in asms)
            {
                t = a.GetType(name);
                if (t != null) break;
            }
            if (t == null)
            {
                var candidates = new List<Type>();
                foreach (var a in asms)
                {
                    if (a.IsDynamic) continue;
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                    candidates.AddRange(types.Where(x => x.Name == name || (x.FullName != null && x.FullName.Replace('+', '.') == name)));
                }
                t = candidates.OrderBy(x => x.Namespace == null ? 0 : typeof(Object).IsAssignableFrom(x) ? 1 : 2).FirstOrDefault();
            }
            if (t != null) typeCache[name] = t;
            return t;
        }

        static void SetMembers(object target, JsonElement e, Context ctx, string[] skip)
        {
            foreach (var p in e.EnumerateObject())
                // "@type" sets a member named like a reserved key (as C#'s @identifier).
                if (!skip.Contains(p.Name)) SetMember(target, p.Name.TrimStart('@'), p.Value, ctx);
        }

        static void SetMember(object target, string name, JsonElement value, Context ctx)
        {
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                var f = t.GetField(name, Declared);
                if (f != null && !f.IsStatic && !f.IsLiteral)
                {
                    f.SetValue(target, Convert(value, f.FieldType, ctx));
                    return;
                }
            }
            var prop = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0)
            {
                prop.SetValue(target, Convert(value, prop.PropertyType, ctx));
                return;
            }
            Debug.LogWarning("Resources: " + target.GetType().Name + " has no member '" + name + "'" + (ctx != null ? " (" + ctx.path + ")" : ""));
        }

        static readonly string[] vectorNames = { "x", "y", "z", "w" };
        static readonly string[] colorNames = { "r", "g", "b", "a" };

        static object Convert(JsonElement v, Type t, Context ctx)
        {
            var under = Nullable.GetUnderlyingType(t);
            if (under != null) return v.ValueKind == JsonValueKind.Null ? null : Convert(v, under, ctx);
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
            if (t.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt64());
                return Enum.Parse(t, v.GetString(), true);
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                var d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble();
                return System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t)) return ConvertObject(v, t, ctx);
            if (t == typeof(LayerMask)) return ConvertLayerMask(v);
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select(x => Convert(x, t.GetElementType(), ctx)).ToList();
                var a = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in v.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], ctx));
                return list;
            }
            if (t == typeof(Quaternion) && v.ValueKind == JsonValueKind.Array && v.GetArrayLength() == 3)
                return Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), ctx));
            object obj = t == typeof(Color) ? new Color(0f, 0f, 0f, 1f) : Activator.CreateInstance(t, true);
            if (t == typeof(Color) && v.ValueKind == JsonValueKind.String)
            {
                Color c;
                if (ParseHex(v.GetString(), out c)) return c;
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                var names = t == typeof(Color) || t == typeof(Color32) ? colorNames : vectorNames;
                int i = 0;
                foreach (var x in v.EnumerateArray()) { if (i < names.Length) SetMember(obj, names[i], x, ctx); i++; }
                return obj;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                SetMembers(obj, v, ctx, new string[0]);
                return obj;
            }
            throw new Exception("cannot convert " + v.GetRawText() + " to " + t.Name);
        }

        static bool ParseHex(string s, out Color c)
        {
            c = new Color(0f, 0f, 0f, 1f);
            s = s.TrimStart('#');
            if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var n)) return false;
            if (s.Length == 6) n = (n << 8) | 0xff;
            c = new Color(((n >> 24) & 0xff) / 255f, ((n >> 16) & 0xff) / 255f, ((n >> 8) & 0xff) / 255f, (n & 0xff) / 255f);
            return true;
        }

        static int Layer(string name)
        {
            int l = LayerMask.NameToLayer(name);
            if (l >= 0) return l;
            Debug.LogWarning("Resources: unknown layer '" + name + "'");
            return 0;
        }

        static object ConvertLayerMask(JsonElement v)
        {
            int mask = 0;
            if (v.ValueKind == JsonValueKind.Number) mask = v.GetInt32();
            else if (v.ValueKind == JsonValueKind.String) mask = 1 << Layer(v.GetString());
            else if (v.ValueKind == JsonValueKind.Array)
                foreach (var x in v.EnumerateArray())
                    mask |= x.ValueKind == JsonValueKind.Number ? 1 << x.GetInt32() : 1 << Layer(x.GetString());
            else if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("value", out var val)) mask = val.GetInt32();
            return (LayerMask)mask;
        }

        static object ConvertObject(JsonElement v, Type t, Context ctx)
        {
            bool art = !typeof(GameObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);
            if (v.ValueKind == JsonValueKind.String)
            {
                var s = v.GetString();
                // A name string for a type that is not a GameObject, Component or ScriptableObject
                // gives a new empty object that carries only that name. In Unity, such a reference
                // would point to the real imported asset.
                if (art && t != typeof(Object) && t != typeof(TextAsset))
                {
                    if (t.IsAbstract) { Debug.LogWarning("Resources: cannot make a placeholder of abstract " + t.Name); return null; }
                    var o = (Object)Activator.CreateInstance(t, true);
                    o.name = s;
                    return o;
                }
                return Resources.Load(s, t);
            }
            if (v.ValueKind != JsonValueKind.Object) throw new Exception("cannot convert " + v.GetRawText() + " to " + t.Name);
            if (v.TryGetProperty("res", out var res)) return Resources.Load(res.GetString(), t);
            if (v.TryGetProperty("ref", out var r))
            {
                if (ctx?.root == null) throw new Exception("\"ref\" outside a prefab");
                var path = r.GetString() ?? "";
                var tr = path.Length == 0 ? ctx.root.tr : ctx.root.tr.Find(path);
                if (tr == null) throw new Exception("no child '" + path + "' in " + ctx.path);
                var typeName = Str(v, "type");
                if (typeName != null)
                {
                    var ct = ResolveType(typeName);
                    if (ct == null) throw new Exception("unknown type '" + typeName + "'");
                    var found = tr.gameObject.GetComponent(ct);
                    if (found == null) throw new Exception("no " + typeName + " on '" + path + "' in " + ctx.path);
                    return t.IsInstanceOfType(found) ? found : null;
                }
                if (t.IsInstanceOfType(tr.gameObject)) return tr.gameObject;
                return tr.gameObject.GetComponent(t);
            }
            throw new Exception("an object reference needs \"ref\" or \"res\": " + v.GetRawText());
        }
    }
}
