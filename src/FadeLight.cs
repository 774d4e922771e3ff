/*
 * Resets the light to intensity on every enable, then lowers it linearly to zero over time
 * seconds. At zero it deactivates the object when disableAfterTime is true.
 */
using UnityEngine;

public class FadeLight : MonoBehaviour {
	Light _light;
	public float intensity;
	public float time = 0.3f;
	public bool disableAfterTime = true;

	void OnEnable()
	{
		_light = GetComponent<Light> ();
		_light.intensity = intensity;
	}

	// Update is called once per frame
	void Update () {
		_light.intensity -= intensity * Time.deltaTime / time;
		if (_light.intensity <= 0 && disableAfterTime) {
			gameObject.SetActive (false);
		}
	}
}
