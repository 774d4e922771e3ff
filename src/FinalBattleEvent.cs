/*
 * After triggering, fades the lighting. Then, every frame, only the listed light nearest the
 * camera target in the XY plane stays lit, and the others are set to zero.
 */
using UnityEngine;
using System.Linq;


public class FinalBattleEvent : EventObject {

    public AdjustableLight[] lights;

    CameraFollowPlayer camTarget;

    public float maxDist = 11f;

    public override void TriggerEvent()
    {
        triggered = true;
        alreadyHappened = true;

        LightModifier.FadeLight();

        camTarget = GameObject.FindObjectOfType<CameraFollowPlayer>();
    }

    public override void Update()
    {
        base.Update();
        if (!alreadyHappened) return;

        var closestLight = lights.OrderBy(l => ((Vector2)(l.transform.position - camTarget.transform.position)).magnitude)
                                 .FirstOrDefault();

        foreach (var light in lights)
        {
            if (light == closestLight)
            {
                var dist = ((Vector2)(light.transform.position - camTarget.transform.position)).magnitude;
                // Brightness runs from 1 at distance 0 down to 0.1 at maxDist or beyond; with
                // maxDist 11 and distance 5.5 it is 0.5 × 0.9 + 0.1 = 0.55.
                light.SetPercentage(Mathf.Max(0f, (maxDist - dist) / maxDist) * 0.9f + 0.1f);
            }
            else
            {
                light.SetZero();
            }
        }
    }
}
