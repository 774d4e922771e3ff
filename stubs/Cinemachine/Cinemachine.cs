// Stand-in for the Cinemachine camera package: the game only imports the namespace, and a namespace
// exists in C# only while it holds a type, so it holds this unused one.
namespace Cinemachine
{
    internal static class Placeholder
    {
    }
}
