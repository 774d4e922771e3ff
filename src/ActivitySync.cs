/*
 * Activates the target object when this component is enabled and deactivates it when disabled.
 */
using UnityEngine;

public class ActivitySync : MonoBehaviour {

	public GameObject target;

	void OnEnable()
	{
		if (target != null) {
			target.SetActive (true);
		}
	}

	void OnDisable()
	{
		if (target != null) {
			target.SetActive (false);
		}
	}
}
