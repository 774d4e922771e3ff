// Stand-in for UnityEngine's Vector4 (engine math; only held as a value).
namespace UnityEngine
{
    [System.Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
