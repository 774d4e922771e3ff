/*
 * Spawns a pooled defense effect at this object's position and rotation whenever the parent Stats
 * raises its defense event. Each handler is removed before it is added, so the calls from both
 * Start and OnEnable subscribe only once.
 */
using UnityEngine;

public class DefenseListener : MonoBehaviour {

	void OnEnable()
	{
		Stats stats = GetComponentInParent<Stats> ();
		if (stats == null)
		{
			return;
		}
		stats.defenseEvent -= Emit;
		stats.defenseEvent += Emit;
	}

	void Start()
	{
		OnEnable ();
	}

	void OnDisable()
	{
		Stats stats = GetComponentInParent<Stats> ();
		if (stats == null)
		{
			return;
		}
		stats.defenseEvent -= Emit;
	}

	void Emit()
	{
		GameObject effect = EffectSpawner.instance.GetEffect("defense");
		effect.transform.position = transform.position;
		effect.transform.rotation = transform.rotation;
		effect.SetActive (true);
	}
}
