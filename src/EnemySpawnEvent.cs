/*
 * Spawns each listed enemy prefab once, loaded from Resources by its name. Each goes either at the
 * spawn position with the same index or, when spawnInArea is set, at a random point inside the
 * child colliders. The spawned objects then go to the optional death-check trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnEvent : EventObject
{

    public List<GameObject> enemyList = new List<GameObject>();
    public List<Transform> spawnPositions = new List<Transform>();

    public bool spawnInArea;

    private IEnumerable<Collider2D> cols;
    public CheckEnemyDeathTrigger checkTrigger;

    private void Awake()
    {
        cols = GetComponentsInChildren<Collider2D>();
    }

    public override void TriggerEvent()
    {
        // The mismatch is only logged, and it is checked before alreadyHappened, so it is reported
        // on every call.
        if (!spawnInArea && enemyList.Count != spawnPositions.Count)
        {
            Debug.LogError("Enemy List and Spawn position count is not match.");
        }

        if (alreadyHappened) return;
        if(enemyList.Count == 0) return;

        var spawned = new List<GameObject>();
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (spawnInArea)
            {
                // Only the listed object's name is used; the instance comes from Resources.Load.
                spawned.Add(SpawnEnemy(enemyList[i].name, AreaCalculater.GetRandomPoint(cols)));
            }
            else
            {
                spawned.Add(SpawnEnemy(enemyList[i].name, spawnPositions[i].position));
            }
        }
        
        alreadyHappened = true;
        triggered = true;

        DeliverEnemyDataToTrigger(spawned);
    }

    GameObject SpawnEnemy(string enemyName, Vector3 position)
    {
        var prefab = Resources.Load<GameObject>(enemyName);

        return Instantiate(prefab, position, Quaternion.Euler(0,0,Random.Range(0f, 360f)));
    }

    void DeliverEnemyDataToTrigger(List<GameObject> spawnedEnemy)
    {
        if (checkTrigger == null) return;

        checkTrigger.GetEnemy(spawnedEnemy);
    }
}
