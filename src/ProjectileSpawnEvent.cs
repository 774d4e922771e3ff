/*
 * Fires the named projectile from the assigned spawner once. Later calls, or calls made with no
 * spawner assigned, do nothing.
 */
using UnityEngine;

public class ProjectileSpawnEvent : EventObject {

    public bool showProjectileTrail;
    public ProjectileSpawner spawner;
    public string projectileName;

    public void OnDrawGizmos() {
        if (spawner == null || !showProjectileTrail)
            return;
        // The editor ray points along the spawner's up direction rotated by its z angle and is
        // drawn five units long; for example, z 90 points along negative x.
        float angle = spawner.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
        Gizmos.color = Color.red;
        Gizmos.DrawRay(spawner.transform.position, new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle), 0) * 5);
    }

	public override void TriggerEvent () {
        if (alreadyHappened)
            return;
        if (spawner == null)
            return;
        spawner.SpawnProjectileByName(projectileName);
        triggered = true;
        alreadyHappened = true;
	}
}
