/*
 * Deactivates the object disableTime seconds after every time it is enabled.
 */
using UnityEngine;

public class SelfDisable : MonoBehaviour {

	public float disableTime = 1f;

	void OnEnable()
	{
		Invoke ("DisableSelf", disableTime);
	}

	void DisableSelf()
	{
		gameObject.SetActive (false);
	}
}
