/*
 * Sets triggered once all prerequisite triggers are set and every enemy in spawnedEnemy has been
 * destroyed; the list is filled by GetEnemy, or preset when isEnemyAlreadySpawned is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckEnemyDeathTrigger : TriggerObject {

    public bool isEnemyAlreadySpawned = false;
	public List<GameObject> spawnedEnemy = new List<GameObject> ();
	private bool getData = false;
	public void GetEnemy(List<GameObject> enemies)
	{
		if (enemies.Count == 0)
			return;
		spawnedEnemy.AddRange (enemies);
		getData = true;
	}


	public void Update()
	{
		foreach (TriggerObject other in triggers) {
			if (!other.triggered)
				return;
		} //~ Pre-Trigger-Batch
		if (!getData && !isEnemyAlreadySpawned)
			return;
		// Destroyed Unity objects compare equal to null, so any one living enemy keeps the trigger
		// unset.
		foreach (GameObject enemy in spawnedEnemy) {
			if (enemy != null)
				return;
		}  //~ Enemy Die
		triggered = true;
	}

	public override void Reset()
	{
		base.Reset ();
		getData = false;
		spawnedEnemy.Clear ();
	}
}
