/*
 * A projectile that drops a pooled child projectile at its position spawnFrequency times per
 * second while it flies, plus one more when it is disabled, and hands each child its Stats through
 * its own listener.
 */
using UnityEngine;
using System.Collections;

public class LineBomber : Projectile {
    public string projectileToSpawn;
    string[] layers = { "Map", "DontBlockProjectile" };
    public float spawnFrequency = 5;
    float period;
    protected override void OnEnable()
    {
        base.OnEnable();
        // Replaces the base Map-only mask, so solid DontBlockProjectile colliders also end this
        // projectile.
        collisionLayer = LayerMask.GetMask(layers);
        Debug.Log(LayerMask.GetMask("Map") + ", " + LayerMask.GetMask("DontBlockProjectile"));
        Debug.Log(collisionLayer);

        // With the default of 5, spawns are 0.2 s apart.
        period = 1 / spawnFrequency;
        
        StartCoroutine(RepeatedSpawnProjectile());
    }

    void OnDisable()
    {
        StopAllCoroutines();
        // Drops a last child where the projectile stopped.
        SpawnProjectile();
    }
    IEnumerator RepeatedSpawnProjectile()
    {
        // 약간 늦게 만들어지는 버그가 있어 잠시 넣어둠
        yield return new WaitForEndOfFrame();

        while (true)
        {
            SpawnProjectile();
            yield return new WaitForSeconds(period);
        }
    }
    void SpawnProjectile()
    {
        GameObject child = EffectSpawner.instance.GetEffect(projectileToSpawn);
        child.transform.position = transform.position;
        GetComponent<ProjectileAttackListener>().SetChildProjectile(child.GetComponent<ProjectileAttackListener>());
        child.SetActive(true);
    }
}
