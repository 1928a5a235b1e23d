// Stand-in for Unity's native object life cycle (UnityEngine.CoreModule internals): live objects, Awake/OnEnable/OnDisable/OnDestroy, destroy, messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal const int DontDestroyScene = -1;
        internal static GameObject constructingFor;
        internal static bool creatingAsset;
        static List<GameObject> live = new List<GameObject>();
        internal static List<Component> ticking = new List<Component>();

        internal static void InitGameObject(GameObject go)
        {
            go.isAsset = creatingAsset;
            go.sceneHandle = SceneManager.activeHandle;
            go.tr = (Transform)Create(go, typeof(Transform));
            go.tr.awoken = go.tr.live = !go.isAsset;
            go.components.Add(go.tr);
            if (!go.isAsset) live.Add(go);
        }

        // Unity's Object.Equals treats all destroyed objects as equal (to null), so internal lists remove by reference.
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static void MakeLive(GameObject go, int scene)
        {
            go.isAsset = false;
            go.sceneHandle = scene;
            go.tr.awoken = go.tr.live = true;
            live.Add(go);
            foreach (var c in go.components) if (!(c is Transform)) Register(c);
            foreach (var child in go.tr.children) MakeLive(child.gameObject, scene);
        }

        internal static Component Create(GameObject go, Type type)
        {
            var prev = constructingFor;
            constructingFor = go;
            try { var c = (Component)Activator.CreateInstance(type, true); c.owner = go; return c; }
            finally { constructingFor = prev; }
        }

        static bool NeedsRect(Type t)
        {
            for (var b = t; b != null; b = b.BaseType)
                if (b.FullName == "UnityEngine.EventSystems.UIBehaviour" || b.FullName == "UnityEngine.Canvas" || b.Namespace == "TMPro") return true;
            return false;
        }

        internal static void ToRect(GameObject go)
        {
            if (go.tr is RectTransform) return;
            var old = go.tr;
            var rt = (RectTransform)Create(go, typeof(RectTransform));
            rt.CopyFrom(old);
            rt.awoken = rt.live = old.live;
            go.components[go.components.FindIndex(x => ReferenceEquals(x, old))] = rt;
            go.tr = rt;
            old.destroyed = true;
        }

        /// <summary>
        /// Unlike Unity, this stub's AddComponent ignores a RequireComponent attribute on the added
        /// type, so no required components are added alongside it.
        /// </summary>
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.destroyed || type == null) return null;
            if (type == typeof(Transform)) return go.tr;
            if (type == typeof(RectTransform)) { ToRect(go); return go.tr; }
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent failed: cannot add a component of type " + type.Name);
                return null;
            }
            if (NeedsRect(type)) ToRect(go);
            var c = Create(go, type);
            go.components.Add(c);
            if (!go.isAsset)
            {
                Register(c);
                if (go.activeInHierarchy) Awaken(c);
            }
            return c;
        }

        internal static void Register(Component c)
        {
            if (Messages.Ticks(c.GetType())) ticking.Add(c);
        }

        internal static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.enabledFlag; }

        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
            }
            if (!c.live && !c.destroyed && IsEnabled(c) && c.owner.activeInHierarchy) Enable(c);
        }

        static void Enable(Component c)
        {
            c.live = true;
            Messages.Call(c, "OnEnable");
        }

        static void Disable(Component c)
        {
            if (!c.live) return;
            c.live = false;
            Messages.Call(c, "OnDisable");
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.destroyed || go.activeFlag == value) return;
            bool was = go.activeInHierarchy;
            go.activeFlag = value;
            bool now = go.activeInHierarchy;
            if (go.isAsset || was == now) return;
            if (now) ActivateTree(go); else DeactivateTree(go);
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.destroyed && !(c is Transform)) Awaken(c);
            }
            foreach (var child in go.tr.children.ToArray())
                if (child.gameObject.activeFlag && go.activeInHierarchy && !child.destroyed) ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Transform) continue;
                Disable(c);
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (var child in go.tr.children.ToArray())
                if (child.gameObject.activeFlag) DeactivateTree(child.gameObject);
        }

        // Called when a transform's parent changed, with the activeInHierarchy it had before.
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (wasActive == now) return;
            if (now) ActivateTree(go); else DeactivateTree(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value) return;
            b.enabledFlag = value;
            if (b.owner == null || b.owner.isAsset || b.destroyed || !b.awoken || !b.owner.activeInHierarchy) return;
            if (value && !b.live) Enable(b);
            else if (!value) Disable(b);
        }

        internal static void SetSceneRecursive(GameObject go, int handle)
        {
            go.sceneHandle = handle;
            foreach (var child in go.tr.children) SetSceneRecursive(child.gameObject, handle);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (!go.isAsset && go.activeInHierarchy) DeactivateTree(go);
            if (!go.isAsset) SendDestroy(go);
            if (go.destroyed) return;
            var parent = go.tr.parentTransform;
            MarkDestroyed(go);
            if (parent != null) RemoveRef(parent.children, go.tr);
        }

        static void SendDestroy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c.awoken && !c.destroyed && !(c is Transform)) Messages.Call(c, "OnDestroy");
            foreach (var child in go.tr.children.ToArray()) SendDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                c.live = false;
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (var child in go.tr.children) MarkDestroyed(child.gameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.owner != null && !c.owner.isAsset)
            {
                Disable(c);
                if (c.awoken) Messages.Call(c, "OnDestroy");
            }
            c.destroyed = true;
            c.live = false;
            if (c.owner != null) RemoveRef(c.owner.components, c);
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
        }

        internal static GameObject[] LiveObjects()
        {
            live.RemoveAll(g => g.destroyed);
            return live.ToArray();
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void UnloadScene()
        {
            foreach (var go in LiveObjects())
                if (!go.destroyed && go.tr.parentTransform == null && go.sceneHandle != DontDestroyScene) DestroyGameObject(go);
        }

        internal static void Reset()
        {
            foreach (var go in live)
            {
                go.destroyed = true;
                foreach (var c in go.components) { c.destroyed = true; c.live = false; }
            }
            live.Clear();
            ticking.Clear();
            constructingFor = null;
            creatingAsset = false;
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> plain = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string, Type, bool), MethodInfo> sent = new Dictionary<(Type, string, Type, bool), MethodInfo>();
        static readonly Dictionary<Type, bool> ticks = new Dictionary<Type, bool>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsCore(Type t)
        {
            return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo mi;
            if (plain.TryGetValue((type, name), out mi)) return mi;
            for (var t = type; !IsCore(t) && mi == null; t = t.BaseType)
                mi = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
            plain[(type, name)] = mi;
            return mi;
        }

        internal static bool Ticks(Type type)
        {
            bool r;
            if (ticks.TryGetValue(type, out r)) return r;
            r = Find(type, "Start") != null || Find(type, "Update") != null || Find(type, "LateUpdate") != null
                || Find(type, "FixedUpdate") != null || Find(type, "OnGUI") != null;
            ticks[type] = r;
            return r;
        }

        internal static object Invoke(MethodInfo mi, object target, object[] args)
        {
            try { return mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static object Call(Component c, string name)
        {
            var mi = Find(c.GetType(), name);
            if (mi == null) return null;
            return Invoke(mi, c, null);
        }

        internal static void CallStart(Component c)
        {
            var r = Call(c, "Start");
            if (r is IEnumerator e && c is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(e);
        }

        static MethodInfo FindSent(Type type, string name, object arg, bool hasArg)
        {
            var key = (type, name, arg?.GetType(), hasArg);
            MethodInfo found;
            if (sent.TryGetValue(key, out found)) return found;
            MethodInfo noArg = null;
            for (var t = type; !IsCore(t) && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 && noArg == null) noArg = m;
                    if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { found = m; break; }
                }
            }
            found = found ?? noArg;
            sent[key] = found;
            return found;
        }

        static bool SendOne(GameObject go, string name, object arg, bool hasArg)
        {
            if (go == null || go.destroyed || go.isAsset || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                var mi = FindSent(c.GetType(), name, arg, hasArg);
                if (mi == null) continue;
                any = true;
                Invoke(mi, c, mi.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            return any;
        }

        static void Require(bool any, string name, SendMessageOptions options)
        {
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            Require(SendOne(go, name, arg, hasArg), name, options);
        }

        internal static void Upwards(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool any = false;
            for (var t = go.tr; t != null; t = t.parentTransform) any |= SendOne(t.gameObject, name, arg, hasArg);
            Require(any, name, options);
        }
    }
}
