// Stand-in for Unity's GameObject (UnityEngine.CoreModule): components, activation, tags/layers, messages, Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Holds a component list and a Transform and answers lookups by walking that list and the
    /// Transform tree, skipping destroyed components and, unless asked otherwise, inactive objects;
    /// creation, activation and adding components go through Lifecycle.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true;
        internal bool isAsset;
        internal int sceneHandle;
        int layerValue;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Lifecycle.InitGameObject(this);
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept as the layer, while Unity accepts only 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get { return layerValue; } set { layerValue = value; } }
        /// <summary>
        /// Any string becomes the tag and null becomes Untagged, whereas Unity throws for a tag not
        /// defined in its tag list.
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return tagValue == tag; }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeFlag || isAsset) return false;
                var p = tr.parentTransform;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public void SetActive(bool value)
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            Lifecycle.SetActive(this, value);
        }

        public T AddComponent<T>() where T : Component { return (T)Lifecycle.AddComponent(this, typeof(T)); }
        public Component AddComponent(Type componentType) { return Lifecycle.AddComponent(this, componentType); }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(list, false);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectChildren(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectChildren(list, includeInactive, false);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentTransform)
            {
                if (!t.gameObject.activeInHierarchy && !isAsset) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = tr; t != null; t = t.parentTransform)
                if (includeInactive || isAsset || t.gameObject.activeInHierarchy) t.gameObject.Collect(list, false);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool firstOnly)
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                    if (firstOnly) return;
                }
            }
        }
        void CollectChildren<T>(List<T> list, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !isAsset && !activeInHierarchy) return;
            if (!includeInactive && isAsset && !activeFlag) return;
            Collect(list, firstOnly);
            if (firstOnly && list.Count > 0) return;
            foreach (var child in tr.children.ToArray())
            {
                child.gameObject.CollectChildren(list, includeInactive, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }

        public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }
        public void SendMessageUpwards(string methodName) { Messages.Upwards(this, methodName, null, false, SendMessageOptions.RequireReceiver); }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool path = name.Contains("/");
            foreach (var go in Lifecycle.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (!path) { if (go.name == name) return go; continue; }
                string p = name.TrimStart('/');
                if (name.StartsWith("/") && go.tr.parentTransform != null) continue;
                var first = p.Split('/')[0];
                if (go.name != first) continue;
                var found = p.Length > first.Length ? go.tr.Find(p.Substring(first.Length + 1)) : go.tr;
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag matching no active live object gives null, whereas Unity throws when the tag
            // is not defined in its tag list.
            foreach (var go in Lifecycle.LiveObjects()) if (go.tagValue == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
