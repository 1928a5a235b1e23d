// Stand-in for Unity's Object.Instantiate internals (UnityEngine.CoreModule): clones a hierarchy with its serialized fields, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies a game object tree, a component's whole object, or an object that is neither, the way
    /// Instantiate does. Build makes the new objects with Lifecycle.creatingAsset set and records
    /// every source-to-copy pair in one identity map. Fields are then copied through that map, so
    /// references inside the tree point at the copies and references outside it stay shared. Only
    /// after that is the root placed, parented and made live in a scene.
    /// </summary>
    internal static class Cloner
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly object Skip = new object();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject go) return CloneTree(go, parent, worldStays, pos, rot, map);
            if (original is Component c)
            {
                CloneTree(c.gameObject, parent, worldStays, pos, rot, map);
                return (Object)map[c];
            }
            return CloneAsset(original, map);
        }

        static GameObject CloneTree(GameObject src, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot, Dictionary<object, object> map)
        {
            GameObject root;
            var prev = Lifecycle.creatingAsset;
            Lifecycle.creatingAsset = true;
            try { root = Build(src, map); }
            finally { Lifecycle.creatingAsset = prev; }

            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Transform st)
                {
                    var dt = (Transform)pair.Value;
                    dt.localPos = st.localPos; dt.localRot = st.localRot; dt.localScl = st.localScl;
                    if (st is RectTransform) CopyFields(st, dt, map);
                }
                else if (pair.Key is Component sc)
                {
                    CopyFields(sc, pair.Value, map);
                    if (sc is Behaviour sb) ((Behaviour)pair.Value).enabledFlag = sb.enabledFlag;
                }
            }
            root.name = src.name + "(Clone)";

            var rt = root.tr;
            if (parent == null)
            {
                rt.localPos = pos ?? src.tr.position;
                rt.localRot = rot ?? src.tr.rotation;
                rt.localScl = src.tr.localScl;
            }
            else
            {
                rt.parentTransform = parent;
                parent.children.Add(rt);
                if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
                else if (worldStays)
                {
                    rt.position = src.tr.position;
                    rt.rotation = src.tr.rotation;
                    var ps = parent.lossyScale;
                    var s = src.tr.lossyScale;
                    rt.localScl = new Vector3(ps.x == 0f ? 0f : s.x / ps.x, ps.y == 0f ? 0f : s.y / ps.y, ps.z == 0f ? 0f : s.z / ps.z);
                }
            }
            bool asset = parent != null && parent.gameObject.isAsset;
            if (!asset)
            {
                int scene = parent != null ? parent.gameObject.sceneHandle : SceneManagement.SceneManager.activeHandle;
                Lifecycle.MakeLive(root, scene);
                if (root.activeInHierarchy) Lifecycle.ActivateTree(root);
            }
            return root;
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.activeFlag = src.activeFlag;
            go.layer = src.layer;
            go.tag = src.tag;
            if (src.tr is RectTransform) Lifecycle.ToRect(go);
            map[src] = go;
            map[src.tr] = go.tr;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = Lifecycle.Create(go, c.GetType());
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in src.tr.children)
            {
                if (child.destroyed) continue;
                var cg = Build(child.gameObject, map);
                cg.tr.parentTransform = go.tr;
                go.tr.children.Add(cg.tr);
            }
            return go;
        }

        static Object CloneAsset(Object original, Dictionary<object, object> map)
        {
            var t = original.GetType();
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(t, true);
                map[original] = copy;
                CopyFields(original, copy, map);
            }
            else
            {
                copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.Renew();
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static bool IsCore(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);
        }

        // The fields Instantiate copies for this type: every field of stand-in types but [NonSerialized] ones, the serialized ones of game types.
        static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; !IsCore(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsLiteral) continue;
                    if (t.Assembly == stubs ? !NonSerialized(f) : Serialized(f)) list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || NonSerialized(f)) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }

        static bool NonSerialized(FieldInfo f) { return f.IsDefined(typeof(NonSerializedAttribute), false); }
        static bool SerializableAttr(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == stubs && !t.IsInterface) return true;
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return SerializableAttr(t);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), map, f.DeclaringType.Assembly == stubs, 0);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool stub, int depth)
        {
            if (v == null) return null;
            if (v is Object o)
            {
                object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate || depth > 10) return stub ? v : Skip;
            if (t.IsArray)
            {
                var a = (Array)v;
                if (t.GetArrayRank() != 1) return a.Clone();
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    var e = CopyValue(a.GetValue(i), map, stub, depth + 1);
                    n.SetValue(e == Skip ? null : e, i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)v;
                var n = (IList)Activator.CreateInstance(t);
                foreach (var item in l)
                {
                    var e = CopyValue(item, map, stub, depth + 1);
                    n.Add(e == Skip ? null : e);
                }
                return n;
            }
            if (t.IsValueType)
            {
                if (!HasReferences(t)) return v;
                var copy = RuntimeHelpers.GetUninitializedObject(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var e = CopyValue(f.GetValue(v), map, stub || t.Assembly == stubs, depth + 1);
                    f.SetValue(copy, e == Skip ? f.GetValue(v) : e);
                }
                return copy;
            }
            if (stub && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                return t.GetConstructor(new[] { typeof(IDictionary<,>).MakeGenericType(t.GetGenericArguments()) }).Invoke(new[] { v });
            if (stub && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>))
                return t.GetConstructor(new[] { typeof(IEnumerable<>).MakeGenericType(t.GetGenericArguments()) }).Invoke(new[] { v });
            if (SerializableType(t) && SerializableAttr(t) && !t.IsAbstract)
            {
                object done;
                // An instance met twice gives back its one copy, so shared references survive the
                // clone, whereas Unity serializes plain [Serializable] classes by value and splits
                // such sharing into separate copies.
                if (map.TryGetValue(v, out done)) return done;
                var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = copy;
                foreach (var f in AllFields(t))
                {
                    bool fs = f.DeclaringType.Assembly == stubs;
                    if (fs ? NonSerialized(f) : !Serialized(f)) continue;
                    var e = CopyValue(f.GetValue(v), map, fs, depth + 1);
                    if (e != Skip) f.SetValue(copy, e);
                }
                return copy;
            }
            return stub ? v : Skip;
        }

        static readonly Dictionary<Type, bool> refCache = new Dictionary<Type, bool>();
        static bool HasReferences(Type t)
        {
            bool r;
            if (refCache.TryGetValue(t, out r)) return r;
            refCache[t] = false;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (!f.FieldType.IsValueType || HasReferences(f.FieldType))) { r = true; break; }
            refCache[t] = r;
            return r;
        }

        internal static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared)) if (!f.IsStatic && !f.IsLiteral) yield return f;
        }
    }
}
