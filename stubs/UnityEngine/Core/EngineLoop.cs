// Stand-in for Unity's player loop (UnityEngine.CoreModule): runs frames of 1/60 s with fixed steps, Start/Update/coroutines/LateUpdate/OnGUI, end-of-frame destroys and scene loads.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Moves a simulated clock by exactly 1/60 s per Frame, whatever wall time passes, and runs in
    /// a fixed order the catch-up fixed steps, update passes, coroutine resumes, due destroys and
    /// pending scene load.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;
        public static bool Quit { get; set; }

        class PendingDestroy { public Object target; public double at; }
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new PendingDestroy { target = obj, at = Time.timeNow + (delay > 0f ? delay : 0f) });
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.frameUnscaledDelta = FrameTime;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.timeNow += Time.frameDelta;
            Time.unscaledNow += FrameTime;
            Time.realtimeNow += FrameTime;

            StartPass();
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.timeNow + 1e-6)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Tick("FixedUpdate");
                    try { Physics2D.Simulate(Time.fixedDeltaTime); }
                    catch (Exception e) { Debug.LogException(e); }
                    Coroutines.Resume(Coroutines.Wait.Fixed);
                }
                finally { Time.inFixedStep = false; }
            }
            StartPass();
            Tick("Update");
            Coroutines.Resume(Coroutines.Wait.Frame);
            Coroutines.Resume(Coroutines.Wait.Seconds);
            Tick("LateUpdate");
            // OnGUI runs once a frame here, while Unity may call it several times a frame, once
            // per GUI event.
            Tick("OnGUI");
            Coroutines.Resume(Coroutines.Wait.EndOfFrame);
            // Destroys run after end-of-frame coroutines here; Unity finishes destroying before
            // rendering, so there such coroutines no longer see the objects.
            RunDestroys();
            SceneManager.CompletePendingLoad();
            Input.anyKeyDown = false;
        }

        static void StartPass()
        {
            var list = Lifecycle.ticking;
            for (int i = 0; i < list.Count; i++)
            {
                var c = list[i];
                if (c.live && !c.started && !c.destroyed)
                {
                    c.started = true;
                    Messages.CallStart(c);
                }
            }
        }

        static void Tick(string message)
        {
            var list = Lifecycle.ticking;
            list.RemoveAll(c => c.destroyed);
            // As in Unity, a behaviour enabled while a pass runs joins that pass from its next run.
            foreach (var c in list.FindAll(c => c.live && c.started))
                if (c.live && !c.destroyed) Messages.Call(c, message);
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100 && destroys.Count > 0; guard++)
            {
                var due = destroys.FindAll(d => d.at <= Time.timeNow + 1e-6);
                if (due.Count == 0) break;
                destroys.RemoveAll(d => d.at <= Time.timeNow + 1e-6);
                foreach (var d in due) Object.DestroyImmediate(d.target);
            }
            destroys.RemoveAll(d => d.target == null);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Quit; i++) Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Round(maxSeconds / FrameTime);
            if (condition()) return true;
            for (int i = 0; i < frames && !Quit; i++)
            {
                Frame();
                if (condition()) return true;
            }
            return false;
        }

        public static void Reset()
        {
            Lifecycle.Reset();
            Coroutines.Reset();
            destroys.Clear();
            Time.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Screen.Reset();
            Input.Reset();
            Application.platform = RuntimePlatform.LinuxPlayer;
            Cursor.visible = true;
            Quit = false;
            PlayerPrefs.Reload();
        }
    }
}
