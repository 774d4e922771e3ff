/*
 * Spawns each shot of an option at a random point inside a circle, keeping the spawner's z, and
 * prefers points with a clear line from the circle's centre.
 */
using UnityEngine;

public class ProjectileSpawnerInArea : ProjectileSpawner {
    public CircleCollider2D spawnPosition;
    string[] layers = { "Map", "DontBlockProjectile" };

    Vector2 GetSpawnPosition()
    {
        Vector2 randomBasedPoint = AreaCalculater.GetRandomPoint(spawnPosition,true);
        // Up to 20 checks: a point whose line from the centre crosses Map or DontBlockProjectile
        // is redrawn, and after 20 blocked checks the last drawn point is used unchecked.
        for (int i = 0; i < 20; i++)
        {
            RaycastHit2D[] mapCollisionData = Physics2D.LinecastAll(spawnPosition.transform.position, randomBasedPoint, LayerMask.GetMask(layers));
            if (mapCollisionData.Length > 0)
            {
                randomBasedPoint = UnityEngine.Random.insideUnitCircle * spawnPosition.radius + (Vector2)spawnPosition.transform.position;
            }
            else
            {
                break;
            }
        }
        return randomBasedPoint;
    }
    public void SpawnProjectileInArea(int index)
    {
        int count = options[index].shotCount;
        maxDeg = (count - 1) * 0.5f * options[index].deltaAngle;
        for (int i = 0; i < count; i++)
        {
            // Each call spawns one shot, so its angle is z + i * deltaAngle - maxDeg plus noise: 3
            // shots 10 degrees apart give -10, 0 and +10.
            SpawnProjectileRecursive(options[index], 1, (Vector3)GetSpawnPosition() + Vector3.forward * transform.position.z, transform.rotation.eulerAngles.z + i * options[index].deltaAngle);
        }
    }
}
