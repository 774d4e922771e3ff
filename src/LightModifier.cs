using DG.Tweening;
using UnityEngine;

/// <summary>
/// 요구사항 : 없음
/// 상세 : 특수한 지역에서 조명 및 하늘 색상을 변경시킨다. LightModifier.FadeLight() 참조
/// </summary>
public class LightModifier : MonoBehaviour {
    private static LightModifier instance;
    private Light sun;
    private Color originalColor;
    private Color originalAmbient;
    private Tween ambientFade;

    private void Start() {
        instance = this;
        sun = GetComponent<Light>();
        originalColor = sun.color;
        originalAmbient = RenderSettings.ambientLight;
    }

    /// <summary>
    /// Fades the sun colour and the ambient light to black over 2 seconds, then switches the sun
    /// off.
    /// </summary>
    private void FadeLightInstance() {
        sun.DOColor(Color.black, 2.0f);
        ambientFade = DOTween.To(() => RenderSettings.ambientLight, (c) => RenderSettings.ambientLight = c
        , Color.black, 2.0f).OnComplete(() => sun.enabled = false);
    }

    /// <summary>
    /// Needs a LightModifier that has already run Start.
    /// </summary>
    public static void FadeLight() {
        instance.FadeLightInstance();
    }

    /// <summary>
    /// Stops a running fade, switches the sun back on and puts back the colours captured in Start.
    /// It does nothing before any instance has started.
    /// </summary>
    public static void RestoreLight() {
        if (instance == null)
            return;
        instance.sun.DOKill();
        if (instance.ambientFade != null)
            instance.ambientFade.Kill();
        instance.sun.enabled = true;
        instance.sun.color = instance.originalColor;
        RenderSettings.ambientLight = instance.originalAmbient;
    }
}
