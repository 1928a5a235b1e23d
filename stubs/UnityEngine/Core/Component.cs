// Stand-in for Unity's Component and Behaviour (UnityEngine.CoreModule): attachment to a GameObject, lookups, enabled state.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Forwards lookups and messages to the owning GameObject and names a component after it;
    /// Behaviour adds an enabled flag whose setter goes through Lifecycle.
    /// </summary>
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started, live;

        // A component made with new, not AddComponent, has no engine object behind it and equals null.
        public Component() { owner = Lifecycle.constructingFor; destroyed = owner == null; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner?.tr; } }
        internal override string GetName() { return owner != null ? owner.name : base.GetName(); }
        internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return owner.GetComponentsInParent<T>(false); }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { owner.SendMessageUpwards(methodName); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set { Lifecycle.SetEnabled(this, value); }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && owner != null && !destroyed && owner.activeInHierarchy; } }
    }
}
