/*
 * Scales a child light's intensity and a child particle system's emission rate by one shared
 * fraction of the values captured in Start. A nonzero rate applies at once and stops a running
 * fade. Zero tweens from the last applied rate down to zero over half a second.
 */
using UnityEngine;
using DG.Tweening;

public class AdjustableLight : MonoBehaviour {

	Light lightChild;
	ParticleSystem particle;
	float originalLight;
	float originalParticle;
	float currentRate;
	bool isZero;
	Tween currentTween;

	// Use this for initialization
	void Start () {
		lightChild = GetComponentInChildren<Light> ();
		particle = GetComponentInChildren<ParticleSystem> ();
		originalLight = lightChild.intensity;
		originalParticle = particle.emission.rateOverTime.constant;
	}

	public void SetPercentage(float rate)
	{
		if (rate == 0) {
			SetZero ();
			return;
		}
		isZero = false;
		if (currentTween != null && currentTween.IsPlaying ()) {
			currentTween.Kill ();
		}
		SetLight (rate);
	}

	public void SetZero()
	{
		// Repeat zero calls return early, so a fade already in progress is not restarted.
		if (isZero) {
			return;
		}
		isZero = true;
		currentTween = DOTween.To (() => currentRate, SetLight, 0f, 0.5f);
	}

	void SetLight(float rate)
	{
		currentRate = rate;
		lightChild.intensity = originalLight * rate;
		var emission = particle.emission;
		emission.rateOverTime = new ParticleSystem.MinMaxCurve (originalParticle * rate);
	}
}
