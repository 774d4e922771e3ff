// Stand-in for Unity's Standard Assets image effects (camera post-processing; here they only get switched on and off).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
    }

    public class Antialiasing : MonoBehaviour
    {
    }

    public class BloomOptimized : MonoBehaviour
    {
    }
}
