// Stand-in for UnityEngine's LayerMask (engine layers: a fixed table of the layers the game names).
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Fixed here; Unity takes layer names from the project's tag and layer settings.
        /// </summary>
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water";
            names[5] = "UI"; names[8] = "Map"; names[9] = "DontBlockProjectile"; names[10] = "CollideWalls";
        }

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
