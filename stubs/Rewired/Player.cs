// Stand-in for Rewired's Player: one player's actions as fed by InputFeed, its controllers and element maps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        internal readonly int id;
        // held: values the host set until released; pressed: one-frame presses; cur/prev: this and last frame.
        internal Dictionary<string, float> held = NewMap(), pressed = NewMap(), cur = NewMap(), prev = NewMap();
        readonly ControllerHelper helper;

        internal Player(int id)
        {
            this.id = id;
            helper = new ControllerHelper(this);
        }

        internal static Dictionary<string, float> NewMap()
        {
            return new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        }

        public ControllerHelper controllers { get { return helper; } }

        float Now(string action) { return cur.TryGetValue(action, out float v) ? v : 0f; }
        float Before(string action) { return prev.TryGetValue(action, out float v) ? v : 0f; }

        public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName)
        {
            return new Vector2(Now(xAxisActionName), Now(yAxisActionName));
        }

        public bool GetButton(string actionName) { return Now(actionName) > 0f; }
        public bool GetButtonDown(string actionName) { return Now(actionName) > 0f && Before(actionName) <= 0f; }
        public bool GetButtonUp(string actionName) { return Now(actionName) <= 0f && Before(actionName) > 0f; }
        public bool GetNegativeButtonDown(string actionName) { return Now(actionName) < 0f && Before(actionName) >= 0f; }

        // Takes this frame's values (the strongest of each action over held, pressed and the given maps);
        // true when some action got a new non-zero value.
        internal bool Latch(IEnumerable<Dictionary<string, float>> others)
        {
            prev = cur;
            cur = NewMap();
            foreach (var map in others.Append(held).Append(pressed))
                foreach (var kv in map)
                    if (Math.Abs(kv.Value) > Math.Abs(Now(kv.Key)))
                        cur[kv.Key] = kv.Value;
            pressed.Clear();
            return cur.Any(kv => kv.Value != 0f && kv.Value != Before(kv.Key));
        }

        internal void Clear()
        {
            held.Clear();
            pressed.Clear();
            cur.Clear();
            prev.Clear();
        }

        public class ControllerHelper
        {
            readonly Player player;
            readonly MapHelper mapHelper;

            internal ControllerHelper(Player player)
            {
                this.player = player;
                mapHelper = new MapHelper(this);
            }

            IEnumerable<Controller> All { get { return ReInput.ControllersOf(player.id); } }

            public bool ContainsController<T>(int controllerId) where T : Controller
            {
                return All.Any(c => c is T && c.id == controllerId);
            }

            public bool ContainsController(Controller controller) { return All.Contains(controller); }
            public int joystickCount { get { return Joysticks.Count; } }
            public IList<Joystick> Joysticks { get { return All.OfType<Joystick>().ToList(); } }
            public MapHelper maps { get { return mapHelper; } }

            public class MapHelper
            {
                // The element each action is bound to: pad maps for a player with a joystick, keyboard maps otherwise.
                static readonly Dictionary<string, string> keyboard = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "Attack", "Z" }, { "Smash", "X" }, { "Evade", "A" }, { "Use", "S" }, { "NextItem", "W" },
                    { "Select", "Z" }, { "Cancel", "X" },
                };
                static readonly Dictionary<string, string> pad = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "Attack", "X" }, { "Smash", "Y" }, { "Evade", "B" }, { "Use", "A" }, { "NextItem", "Right Shoulder" },
                    { "Select", "A" }, { "Cancel", "B" },
                };
                // A PlayStation pad names its buttons its own way.
                static readonly Dictionary<string, string> playstation = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "Attack", "Square" }, { "Smash", "Triangle" }, { "Evade", "Circle" }, { "Use", "Cross" }, { "NextItem", "R1" },
                    { "Select", "Cross" }, { "Cancel", "Circle" },
                };
                readonly ControllerHelper owner;

                internal MapHelper(ControllerHelper owner) { this.owner = owner; }

                /// <summary>
                /// skipDisabledMaps is ignored, and the element comes from a fixed table chosen by
                /// whether the player has a joystick and by the first joystick's name, where
                /// Rewired searches the player's loaded maps and skips disabled ones when asked.
                /// </summary>
                public ActionElementMap GetFirstElementMapWithAction(string actionName, bool skipDisabledMaps)
                {
                    var maps = owner.joystickCount == 0 ? keyboard : owner.Joysticks[0].name.Contains("PlayStation") ? playstation : pad;
                    return maps.TryGetValue(actionName, out string element) ? new ActionElementMap(element) : null;
                }
            }
        }
    }
}
