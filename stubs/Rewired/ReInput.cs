// Stand-in for Rewired's ReInput: players 0..3 and the system player, the keyboard and attached joysticks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        static readonly Player[] humans = { new Player(0), new Player(1), new Player(2), new Player(3) };
        static readonly Player system = new Player(InputFeed.SystemPlayerId);
        static readonly Controller keyboard = new Controller(0, "Keyboard", ControllerType.Keyboard);
        static readonly SortedDictionary<int, Joystick> joysticks = new SortedDictionary<int, Joystick>();
        static Controller lastActive;
        static readonly PlayerHelper playerHelper = new PlayerHelper();
        static readonly ControllerHelper controllerHelper = new ControllerHelper();

        static ReInput()
        {
            Engine.onInput += Latch;
            Engine.onClear += Clear;
        }

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public static PlayerHelper players { get { return playerHelper; } }
        public static ControllerHelper controllers { get { return controllerHelper; } }

        // Player 0 has the keyboard, player N joystick N while it is attached; the system player has them all.
        internal static IEnumerable<Controller> ControllersOf(int playerId)
        {
            if (playerId == InputFeed.SystemPlayerId)
                return joysticks.Values.Prepend(keyboard);
            if (playerId == 0)
                return new[] { keyboard };
            return joysticks.TryGetValue(playerId, out Joystick j) ? new[] { j } : new Controller[0];
        }

        internal static Player Find(int playerId)
        {
            if (playerId == InputFeed.SystemPlayerId)
                return system;
            return playerId >= 0 && playerId < humans.Length ? humans[playerId] : null;
        }

        // Start of a frame: every player takes the host's input; the system player sees all of it.
        static void Latch()
        {
            foreach (var p in humans)
                if (p.Latch(Enumerable.Empty<Dictionary<string, float>>()))
                    lastActive = ControllersOf(p.id).FirstOrDefault();
            system.Latch(humans.Select(p => p.cur));
        }

        static void Clear()
        {
            foreach (var p in humans.Append(system))
                p.Clear();
            joysticks.Clear();
            lastActive = null;
            ControllerConnectedEvent = null;
            ControllerDisconnectedEvent = null;
        }

        internal static void Attach(int joystickId, string name)
        {
            if (joysticks.ContainsKey(joystickId))
                return;
            joysticks[joystickId] = new Joystick(joystickId, name ?? "Pad " + joystickId);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystickId));
        }

        // The event goes out while the player still has the joystick, so handlers can find its owner.
        internal static void Detach(int joystickId)
        {
            if (!joysticks.TryGetValue(joystickId, out Joystick j))
                return;
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystickId));
            joysticks.Remove(joystickId);
            if (lastActive == j)
                lastActive = null;
        }

        public class PlayerHelper
        {
            public IList<Player> AllPlayers { get { return humans.Append(system).ToList(); } }
            public IList<Player> Players { get { return humans.ToList(); } }
            public Player GetPlayer(int playerId) { return Find(playerId); }
            public IList<Player> GetPlayers() { return Players; }
            public IList<Player> GetPlayers(bool includeSystemPlayer) { return includeSystemPlayer ? AllPlayers : Players; }
            public Player GetSystemPlayer() { return system; }
        }

        public class ControllerHelper
        {
            public int GetControllerCount(ControllerType controllerType)
            {
                return ControllersOf(InputFeed.SystemPlayerId).Count(c => c.type == controllerType);
            }

            public Controller GetLastActiveController() { return lastActive; }
        }
    }
}
