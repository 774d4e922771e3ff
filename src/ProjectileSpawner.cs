/*
 * Spawns pooled projectiles at this object's position for the Stats found in its parents, as
 * configured fans from options, as a single named shot or as a hit scan. Both projectile paths end
 * in SpawnProjectileRecursive, which reads the maxDeg field, so callers set it first.
 */
using UnityEngine;
using System;

public class ProjectileSpawner : MonoBehaviour {
    public ProjectileOption[] options;

    protected Stats stat;
    protected float maxDeg;

    protected AITargetSeeker seeker;
	// Use this for initialization
	void Start () {
        stat = GetComponentInParent<Stats>();
        seeker = stat.GetComponent<AITargetSeeker>();
        if (options == null)
            options = new ProjectileOption[0];
    }
    public void SpawnProjectile(int index)
    {

        int count = options[index].shotCount;
        // Half the fan's spread: 3 shots 10 degrees apart give maxDeg 10.
        maxDeg = (count - 1) * 0.5f * options[index].deltaAngle;
        float direction;
        if (options[index].faceFront)
        {
            direction = stat.transform.rotation.eulerAngles.z;
        }
        else
        {
            direction = transform.rotation.eulerAngles.z;
        }
        SpawnProjectileRecursive(options[index], count, transform.position, direction);
    }

    public void SpawnHitScan(string name)
    {
        GameObject prefab = EffectSpawner.instance.GetEffect(name);
        prefab.transform.position = transform.position;
        // Keeps only the z rotation for the scan.
        prefab.transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z);
        prefab.SetActive(true);
        prefab.GetComponent<HitScanAttackListener>().SetHitScan(stat);
    }

    public void SpawnProjectileByName(string name)
    {
        ProjectileOption option = new ProjectileOption { projectileName = name, randomness = 0f, deltaAngle = 0, shotCount = 1 };
        maxDeg = 0;
        SpawnProjectileRecursive(option, 1, transform.position, transform.rotation.eulerAngles.z);
    }
    protected void SpawnProjectileRecursive(ProjectileOption option, int count, Vector3 position, float rotation)
    {
        if (count == 0)
            return;
        GameObject prefab = EffectSpawner.instance.GetEffect(option.projectileName);
        if (prefab == null)
        {
            throw new NullReferenceException("There is no projectile named as " + option.projectileName);
        }
        // Sum of two uniform values; the result lies in -1..1 and is most likely near 0.
        float x = UnityEngine.Random.Range(0.0f, 1f) + UnityEngine.Random.Range(-1.0f, 0.0f);
        float randomness = option.randomness * x;
        // For 3 shots 10 degrees apart with no randomness, count 3 gives +10, count 2 gives 0 and
        // count 1 gives -10, which centres the fan on rotation.
        float deltaRotation = (count - 1) * option.deltaAngle - maxDeg + randomness;
        prefab.transform.position = position;
        prefab.transform.rotation = Quaternion.Euler(0, 0, rotation + deltaRotation);
        // Pushes the shot out along its new heading by initialDistance.
        prefab.transform.Translate(Vector3.up * option.initialDistance);
        ITargetSeeker targetSeeker = prefab.GetComponent<ITargetSeeker>();
        if (targetSeeker != null)
        {
            targetSeeker.SetTarget(seeker.target);
        }
        prefab.SetActive(true);
        var attackListener = prefab.GetComponent<ProjectileAttackListener>();
        attackListener.SetProjectile(stat);
        // Spawns one shot per call until count reaches 0.
        SpawnProjectileRecursive(option, count -= 1, position, rotation);
    }
}
