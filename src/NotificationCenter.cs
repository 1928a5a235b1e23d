using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton that delivers notifications by name. Posting sends the message named
/// like the notification, with the Notification as its argument, to each observer's GameObject,
/// so a handler such as "void OnShakeScreen(NotificationCenter.Notification n)" may be private.
/// </summary>
public class NotificationCenter : MonoBehaviour
{
    public class Notification
    {
        public Component sender;
        public string name;
        public Hashtable data;

        public Notification(Component sender, string name, Hashtable data)
        {
            this.sender = sender;
            this.name = name;
            this.data = data;
        }
    }

    static NotificationCenter instance;
    static bool applicationIsQuitting = false;

    public static NotificationCenter SharedInstance
    {
        get
        {
            // Returns null once the center has been destroyed, so shutdown code must check it.
            if (applicationIsQuitting)
                return null;

            if (instance == null)
            {
                var go = new GameObject("NotificationCenter");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<NotificationCenter>();
                instance.Init();
            }
            return instance;
        }
    }

    Dictionary<string, List<Component>> observers;

    void Init()
    {
        observers = new Dictionary<string, List<Component>>();
    }

    void OnDestroy()
    {
        applicationIsQuitting = true;
    }

    /// <summary>
    /// Adding the same observer twice for one name keeps a single entry.
    /// </summary>
    public void AddObserver(Component observer, string name)
    {
        List<Component> list;
        if (!observers.TryGetValue(name, out list))
        {
            list = new List<Component>();
            observers.Add(name, list);
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void RemoveObserver(Component observer, string name)
    {
        List<Component> list;
        if (observers.TryGetValue(name, out list))
        {
            list.Remove(observer);
        }
    }

    public void PostNotification(Component sender, string name)
    {
        PostNotification(sender, name, null);
    }

    public void PostNotification(Component sender, string name, Hashtable data)
    {
        List<Component> list;
        if (!observers.TryGetValue(name, out list))
            return;

        Notification notification = new Notification(sender, name, data);
        // A copy is walked, because handlers may add or remove observers; destroyed observers are
        // dropped from the list.
        List<Component> targets = new List<Component>(list);
        for (int i = 0; i < targets.Count; i++)
        {
            Component observer = targets[i];
            if (observer == null)
            {
                list.Remove(observer);
                continue;
            }
            observer.SendMessage(name, notification, SendMessageOptions.DontRequireReceiver);
        }
    }
}
