/*
 * Keeps a static handle to the camera component so that the static SetQuality can apply the
 * quality level and resolution and then reconfigure rendering. Every refresh first resets to
 * forward rendering with all three image effects off, then enables features according to the
 * quality level.
 */
using DDDControl;
using UnityEngine;
using UnityEngine.UI;

public class CameraQuality : MonoBehaviour {

    private static CameraQuality instance;

    private void Start() {
        instance = this;
        RefreshQuality();
    }

    public static void SetQuality(Resolution? res, bool fullscreen, int quality) {
        QualitySettings.SetQualityLevel(quality, true);
        if (res != null)
            Screen.SetResolution(res.Value.width, res.Value.height, fullscreen,
                res.Value.refreshRate);
        // Without a started instance, the level and resolution still apply, but the camera effects
        // are left as they are.
        if (instance == null) {
            Debug.Log("CameraQuality Instance Not Found");
            return;
        }

        instance.RefreshQuality();
    }

    private void RefreshQuality() {
        int quality = QualitySettings.GetQualityLevel();
        Camera cam = GetComponent<Camera>();
        cam.renderingPath = RenderingPath.Forward;
        cam.clearStencilAfterLightingPass = true;
        GetComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>().enabled = false;
        GetComponent<UnityStandardAssets.ImageEffects.Antialiasing>().enabled = false;
        GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = false;

        // The cases fall through with goto: level 2 adds ambient occlusion to level 1's
        // antialiasing, deferred shading and bloom. Level 0, and any other value, keeps the reset
        // state.
        switch (quality) {
            case 2:
                GetComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>().enabled = true;
                goto case 1;
            case 1:
                GetComponent<UnityStandardAssets.ImageEffects.Antialiasing>().enabled = true;
                cam.renderingPath = RenderingPath.DeferredShading;
                GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = true;
                goto case 0;
            case 0:
                break;
        }
    }
}
