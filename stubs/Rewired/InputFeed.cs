// Host-facing input for the Rewired stand-in (not part of Rewired): the host and tests press buttons, move axes
// and plug joysticks here; players see it from the next frame on.
namespace Rewired
{
    public static class InputFeed
    {
        public const int SystemPlayerId = 9999;

        // Down for one frame, up the next.
        public static void Press(int playerId, string action) { ReInput.Find(playerId).pressed[action] = 1f; }
        public static void Hold(int playerId, string action) { ReInput.Find(playerId).held[action] = 1f; }
        public static void Release(int playerId, string action) { ReInput.Find(playerId).held.Remove(action); }

        // A negative value is the axis' negative side.
        public static void SetAxis(int playerId, string action, float value) { ReInput.Find(playerId).held[action] = value; }

        // A name holding "PlayStation" makes the glyphs PlayStation style.
        public static void Attach(int joystickId, string name = null) { ReInput.Attach(joystickId, name); }
        public static void Detach(int joystickId) { ReInput.Detach(joystickId); }
    }
}
