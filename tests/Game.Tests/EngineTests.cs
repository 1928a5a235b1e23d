/*
 * Checks the Unity behaviour that the game tests depend on: lifecycle order on instantiation and
 * destruction, when a behaviour enabled during a frame first updates, how clones remap references,
 * exceptions raised by UI button listeners, and WaitForSeconds under a stopped time scale. Probe
 * logs its lifecycle calls, Enabler enables another behaviour from its own Update or throws, and
 * Waiter sets a flag after a 0.5 s wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineTests : EngineTest
{
    public class Probe : MonoBehaviour
    {
        public readonly List<string> log = new List<string>();
        public Probe partner;
        public GameObject target;

        void Awake() { log.Add("Awake"); }
        void OnEnable() { log.Add("OnEnable"); }
        void Start() { log.Add("Start"); }
        /// <summary>
        /// Only the first Update is logged, so the log shows order, not frame count.
        /// </summary>
        void Update() { if (!log.Contains("Update")) log.Add("Update"); }
        void OnDisable() { log.Add("OnDisable"); }
        void OnDestroy() { log.Add("OnDestroy"); }
    }

    public class Waiter : MonoBehaviour
    {
        public bool done;
        public IEnumerator Wait() { yield return new WaitForSeconds(0.5f); done = true; }
    }

    public class Enabler : MonoBehaviour
    {
        public Behaviour other;
        /// <summary>
        /// Enables the other behaviour from inside the update pass.
        /// </summary>
        void Update() { if (other) other.enabled = true; }
        public void Throw() { throw new System.InvalidOperationException("from the game"); }
    }

    [Fact]
    public void ABehaviourEnabledDuringAPassIsFirstUpdatedInTheNextFrame()
    {
        var enabler = new GameObject("e").AddComponent<Enabler>();
        var probe = new GameObject("p").AddComponent<Probe>();
        EngineLoop.Frame();
        probe.enabled = false;
        probe.log.Clear();
        enabler.other = probe;
        // The probe is enabled during this frame's pass: it gets OnEnable now and its first Update
        // only in the next frame.
        EngineLoop.Frame();
        Assert.Equal(new[] { "OnEnable" }, probe.log);
        EngineLoop.Frame();
        Assert.Equal(new[] { "OnEnable", "Update" }, probe.log);
    }

    [Fact]
    public void AButtonListenersExceptionIsLoggedAsItself()
    {
        var button = new GameObject("b").AddComponent<UnityEngine.UI.Button>();
        button.onClickCalls.Add(new UnityEngine.UI.Selectable.PersistentCall { target = button.gameObject.AddComponent<Enabler>(), methodName = "Throw" });
        var stdout = System.Console.Out;
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        // The clone is pressed, so the listener's target must point to the clone's own Enabler.
        try { Object.Instantiate(button.gameObject).GetComponent<UnityEngine.UI.Button>().Press(); }
        finally { System.Console.SetOut(stdout); }
        // The message shows the game's exception type and text, with nothing wrapped around them.
        Assert.StartsWith("InvalidOperationException: from the game", log.ToString());
    }

    [Fact]
    public void InstantiateRunsTheLifeCycleInOrderAndDestroyEndsTheFrameAsNull()
    {
        var prefab = new GameObject("prefab");
        prefab.AddComponent<Probe>();

        var clone = Object.Instantiate(prefab);
        var log = clone.GetComponent<Probe>().log;
        // Awake and OnEnable run inside Instantiate; Start and the first Update wait for a frame.
        Assert.Equal(new[] { "Awake", "OnEnable" }, log);
        EngineLoop.Frame();
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update" }, log);

        Object.Destroy(clone);
        // Destruction is deferred, so the object is still alive until the frame ends; after that
        // it compares equal to null and is false.
        Assert.True(clone != null);
        EngineLoop.Frame();
        Assert.True(clone == null);
        Assert.False(clone);
        // Entries 4 and 5 come after the four startup entries.
        Assert.Equal(new[] { "OnDisable", "OnDestroy" }, log.GetRange(4, 2));
    }

    [Fact]
    public void ACloneReferencesItsOwnPartsAndKeepsOutsideReferences()
    {
        var outside = new GameObject("outside");
        var root = new GameObject("root");
        var child = new GameObject("child");
        child.transform.SetParent(root.transform);
        var probe = root.AddComponent<Probe>();
        probe.partner = child.AddComponent<Probe>();
        probe.target = outside;

        var clone = Object.Instantiate(root).GetComponent<Probe>();
        // The child reference now points to the clone's own child; the reference to the outside
        // object stays the same.
        Assert.NotSame(probe.partner, clone.partner);
        Assert.Same(clone.transform.GetChild(0).gameObject, clone.partner.gameObject);
        Assert.Same(outside, clone.target);
    }

    [Fact]
    public void WaitForSecondsStandsStillWhileTimeIsStopped()
    {
        var waiter = new GameObject("w").AddComponent<Waiter>();
        waiter.StartCoroutine(waiter.Wait());
        // With the time scale at 0, two seconds of frames do not advance the wait; 0.6 s at scale
        // 1 then passes the 0.5 s.
        Time.timeScale = 0f;
        EngineLoop.Run(2f);
        Assert.False(waiter.done);
        Time.timeScale = 1f;
        EngineLoop.Run(0.6f);
        Assert.True(waiter.done);
    }
}
