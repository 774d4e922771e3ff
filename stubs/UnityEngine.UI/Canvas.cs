// Stand-in for UnityEngine's Canvas (the root of a UI; nothing is drawn).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
