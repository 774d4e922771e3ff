using UnityEngine;

public class Tiling : MonoBehaviour {

    public int LightMapIndexNumber;
    public Vector4 LightMapOffset;

    /// <summary>
    /// Copies the Renderer's lightmap index and scale/offset into the public fields whenever gizmos
    /// are drawn. A Renderer is required.
    /// </summary>
    void OnDrawGizmos() {
        /* Get the Lightmap Index Number */
        LightMapIndexNumber = gameObject.GetComponent<Renderer>().lightmapIndex;

        /* Get the Lightmap Scale and Offset for each Object */
        LightMapOffset = gameObject.GetComponent<Renderer>().lightmapScaleOffset;
    }

}
