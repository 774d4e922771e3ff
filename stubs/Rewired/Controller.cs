// Stand-in for Rewired's controllers (keyboard and joysticks), their connection event payload and element maps.
namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public class Controller
    {
        /// <summary>
        /// Internal in this stub, so game code cannot read a controller's id, unlike Rewired, where
        /// Controller.id is public.
        /// </summary>
        internal readonly int id;
        readonly string _name;
        readonly ControllerType _type;

        internal Controller(int id, string name, ControllerType type)
        {
            this.id = id;
            _name = name;
            _type = type;
        }

        public string name { get { return _name; } }
        public ControllerType type { get { return _type; } }
    }

    public class Joystick : Controller
    {
        internal Joystick(int id, string name) : base(id, name, ControllerType.Joystick) { }

        // Every pad here has motors; nothing vibrates.
        public bool supportsVibration { get { return true; } }

        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration) { }
    }

    public class ControllerStatusChangedEventArgs
    {
        readonly int _controllerId;

        internal ControllerStatusChangedEventArgs(int controllerId) { _controllerId = controllerId; }

        public int controllerId { get { return _controllerId; } }
    }

    public class ActionElementMap
    {
        readonly string _elementIdentifierName;

        internal ActionElementMap(string elementIdentifierName) { _elementIdentifierName = elementIdentifierName; }

        public string elementIdentifierName { get { return _elementIdentifierName; } }
    }
}
