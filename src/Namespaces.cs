using UnityEngine;

namespace PointNameSpace {
    public static class PointExtension {
        public static Vector2 ToVector2(this Point point) {
            return new Vector2(point.x, point.y);
        }
    }
}

namespace RectangleNameSpace {
    public static class RectangleExtension {
        public static bool Intersects(this Rectangle rect, Rectangle other) {
            return rect.Left < other.Right && other.Left < rect.Right
                && rect.Bottom < other.Top && other.Bottom < rect.Top;
        }
    }
}

// Imported by some scripts while nothing in them is used; a namespace exists only with a type in it.
namespace JointStruct {
    internal static class Placeholder { }
}

namespace BearAnimation {
    internal static class Placeholder { }
}

namespace Spawn {
    internal static class Placeholder { }
}
