// Stand-in for Rewired (Rewired): players with actions whose buttons and axes are set by the host or a test as a device would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public abstract class Controller
    {
        readonly ControllerType controllerType;

        protected Controller(ControllerType type, int id, string name)
        {
            controllerType = type;
        }

        public ControllerType type { get { return controllerType; } }
    }

    internal sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard") { }
    }

    internal sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, 0, "Mouse") { }
    }

    internal sealed class Joystick : Controller
    {
        internal Joystick(int id) : base(ControllerType.Joystick, id, "Joystick " + id) { }
    }

    internal sealed class CustomController : Controller
    {
        internal CustomController(int id) : base(ControllerType.Custom, id, "Custom Controller " + id) { }
    }

    public static class ReInput
    {
        // The game is a co-op for up to two players (teamSize 1 or 2), so the input configuration has two players.
        internal const int PlayerCount = 2;

        static readonly PlayerHelper playerHelper = new PlayerHelper();
        static readonly ControllerHelper controllerHelper = new ControllerHelper();

        static int world = -1;

        public static PlayerHelper players { get { Sync(); return playerHelper; } }
        public static ControllerHelper controllers { get { Sync(); return controllerHelper; } }

        // A new engine world starts with every player released and its controllers as at start-up.
        internal static void Sync()
        {
            int w = PackageWorld.Generation;
            if (w == world) return;
            world = w;
            foreach (Player p in playerHelper.list) p.ResetState();
        }

        public sealed class PlayerHelper
        {
            internal readonly List<Player> list = new List<Player>();

            internal PlayerHelper()
            {
                for (int i = 0; i < PlayerCount; i++) list.Add(new Player(i, "Player" + i));
            }

            public IList<Player> Players { get { return list.AsReadOnly(); } }

            public Player GetPlayer(int playerId)
            {
                return playerId >= 0 && playerId < list.Count ? list[playerId] : null;
            }
        }

        public sealed class ControllerHelper
        {
            internal readonly Keyboard keyboard = new Keyboard();
            internal readonly Mouse mouse = new Mouse();
            internal readonly CustomController custom = new CustomController(0);
            internal readonly List<Joystick> joysticks = new List<Joystick>();

            internal ControllerHelper()
            {
                for (int i = 0; i < PlayerCount; i++) joysticks.Add(new Joystick(i));
            }

            // True when any action of any player went down this frame.
            public bool GetAnyButtonDown()
            {
                foreach (Player p in players.Players)
                    if (p.GetAnyButtonDown()) return true;
                return false;
            }
        }
    }

    public class Player
    {
        // An action's value over time: each change is stamped with the frame in which it becomes visible.
        // Rule: a value set through SetButton/SetAxis becomes visible in frame Time.frameCount + 1, whether it is set between
        // frames (the engine loop increments frameCount at the start of the next frame) or during frame N (a device is read
        // once, before the frame's Updates, so the game sees it in frame N + 1). GetButtonDown/Up are true during exactly
        // that one frame; GetAxisPrev is the value visible in the previous frame.
        sealed class Change
        {
            internal int frame;
            internal float value;
            internal float time = -1f;
        }

        readonly int playerId;
        readonly ControllerHelper controllerHelper;
        readonly Dictionary<string, List<Change>> actions = new Dictionary<string, List<Change>>();
        ControllerType inputDevice;
        bool inputDeviceChosen;

        internal Player(int id, string name)
        {
            playerId = id;
            controllerHelper = new ControllerHelper();
        }

        public ControllerHelper controllers { get { ReInput.Sync(); return controllerHelper; } }

        // ---- stand-in input API (what a device would do) ----

        public void SetButton(string action, bool pressed)
        {
            SetAxis(action, pressed ? 1f : 0f);
        }

        public void SetAxis(string action, float value)
        {
            ReInput.Sync();
            int frame = Time.frameCount + 1;
            if (!actions.TryGetValue(action, out List<Change> list))
            {
                list = new List<Change>();
                actions[action] = list;
            }
            if (list.Count > 0 && list[list.Count - 1].frame == frame) list.RemoveAt(list.Count - 1);
            if (list.Count > 0 && list[list.Count - 1].value == value) return;
            list.Add(new Change { frame = frame, value = value });
            // Keep only what "this frame" and "previous frame" can still need.
            while (list.Count > 2 && list[1].frame <= Time.frameCount - 1) list.RemoveAt(0);
            if (value != 0f) controllerHelper.lastActive = DeviceFor(inputDevice);
        }

        // Chooses the device that later input comes from (and makes it the last active controller at once).
        // Until chosen, input comes from the keyboard when the player has it, otherwise from the player's joystick.
        public void SetLastActiveController(ControllerType type)
        {
            ReInput.Sync();
            inputDevice = type;
            inputDeviceChosen = true;
            controllerHelper.lastActive = DeviceFor(type);
        }

        Controller DeviceFor(ControllerType type)
        {
            if (!inputDeviceChosen) type = controllerHelper.hasKeyboard ? ControllerType.Keyboard : ControllerType.Joystick;
            var c = ReInput.controllers;
            switch (type)
            {
                case ControllerType.Keyboard: return c.keyboard;
                case ControllerType.Mouse: return c.mouse;
                case ControllerType.Custom: return c.custom;
                default: return c.joysticks[playerId % c.joysticks.Count];
            }
        }

        // ---- Rewired API ----

        public bool GetButton(string actionName)
        {
            return ValueAt(actionName, Time.frameCount) != 0f;
        }

        public bool GetButtonDown(string actionName)
        {
            return ValueAt(actionName, Time.frameCount) != 0f && ValueAt(actionName, Time.frameCount - 1) == 0f;
        }

        public bool GetButtonUp(string actionName)
        {
            return ValueAt(actionName, Time.frameCount) == 0f && ValueAt(actionName, Time.frameCount - 1) != 0f;
        }

        // Seconds (unscaled) since the current press became visible; 0 when not pressed.
        public float GetButtonTimePressed(string actionName)
        {
            Change c = Current(actionName, Time.frameCount);
            if (c == null || c.value == 0f) return 0f;
            if (c.time < 0f) c.time = Time.unscaledTime - (Time.frameCount - c.frame) * Time.unscaledDeltaTime;
            return Math.Max(0f, Time.unscaledTime - c.time);
        }

        public float GetAxis(string actionName)
        {
            return ValueAt(actionName, Time.frameCount);
        }

        public float GetAxisPrev(string actionName)
        {
            return ValueAt(actionName, Time.frameCount - 1);
        }

        public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName)
        {
            return new Vector2(GetAxis(xAxisActionName), GetAxis(yAxisActionName));
        }

        public Vector2 GetAxis2DPrev(string xAxisActionName, string yAxisActionName)
        {
            return new Vector2(GetAxisPrev(xAxisActionName), GetAxisPrev(yAxisActionName));
        }

        public bool GetAnyButtonDown()
        {
            foreach (string action in actions.Keys)
                if (GetButtonDown(action)) return true;
            return false;
        }

        internal void ResetState()
        {
            actions.Clear();
            inputDeviceChosen = false;
            controllerHelper.lastActive = null;
            controllerHelper.hasKeyboard = true;
            controllerHelper.hasMouse = true;
        }

        Change Current(string action, int frame)
        {
            ReInput.Sync();
            if (action == null || !actions.TryGetValue(action, out List<Change> list)) return null;
            Change found = null;
            foreach (Change c in list)
            {
                if (c.frame > frame) break;
                found = c;
            }
            // The time of a press is stamped the first time it is looked at in its own frame.
            if (found != null && found.time < 0f && found.frame == Time.frameCount) found.time = Time.unscaledTime;
            return found;
        }

        float ValueAt(string action, int frame)
        {
            Change c = Current(action, frame);
            return c == null ? 0f : c.value;
        }

        public sealed class ControllerHelper
        {
            internal Controller lastActive;

            internal ControllerHelper() { }

            // Every player starts with keyboard and mouse assigned; the menus take them away from the players that do not use them.
            public bool hasKeyboard { get; set; } = true;
            public bool hasMouse { get; set; } = true;

            // The controller that gave the latest non-zero input (or was chosen with SetLastActiveController); null before any input.
            public Controller GetLastActiveController()
            {
                return lastActive;
            }
        }
    }
}
