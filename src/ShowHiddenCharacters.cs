/*
 * Redirects the camera into a screen-sized render texture. After each render, it blits that
 * texture through pass 1 of the effect material into a second texture that shares the first one's
 * depth buffer. Both textures are created once in Awake and released in OnDestroy.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(Camera))]
public class ShowHiddenCharacters : MonoBehaviour {

    //Variables
    public Material effectMaterial;
    RenderTexture buffer;
    Camera camera;
    RenderTexture renderTexture;
    RenderTexture bloomRT0;

    void Awake() {
        camera = GetComponent<Camera>();
        //Create the render texture
        RenderTextureFormat rtFormat = RenderTextureFormat.Default;
        if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf)) {
            rtFormat = RenderTextureFormat.ARGBHalf;
        }

        // Sizes are taken once here, so later changes in screen size are not followed.
        renderTexture = new RenderTexture(Screen.width, Screen.height, 24, rtFormat);
        renderTexture.Create();
        camera.targetTexture = renderTexture;
        bloomRT0 = new RenderTexture(renderTexture.width, renderTexture.height, 0, rtFormat);
        bloomRT0.Create();
    }

    void OnPostRender() {
        bloomRT0.DiscardContents();
        Graphics.SetRenderTarget(bloomRT0);
        GL.Clear(true, true, new Color(0f, 0f, 0f, 0f));
        Graphics.SetRenderTarget(bloomRT0.colorBuffer, renderTexture.depthBuffer);
        Graphics.Blit(renderTexture, effectMaterial, 1);
    }

    void OnDestroy() {
        renderTexture.Release();
        bloomRT0.Release();
    }
}
