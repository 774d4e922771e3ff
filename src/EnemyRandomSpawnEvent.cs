/*
 * Spawns a random set of enemies for the current floor and hands them to an optional death-check
 * trigger. The floor's spawn entries are shuffled, narrowed to EnemyCandidates names when any are
 * set, and taken until their cost times max covers spawnSize. Random draws from those entries then
 * fill a budget scaled by player count, with each type capped at max times the same factor. Each
 * drawn name loads a prefab from Resources and is placed at a random point inside the child
 * colliders.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyRandomSpawnEvent : EventObject
{
    public GameObject[] EnemyCandidates;
    IEnumerable<Collider2D> cols;
    public CheckEnemyDeathTrigger checkTrigger;
    public int spawnSize;

    private void Awake()
    {
        cols = GetComponentsInChildren<Collider2D>();
    }

    public override void TriggerEvent()
    {
        if (alreadyHappened) return;

        var spawned = SpawnEnemies(spawnSize);
        alreadyHappened = true;
        triggered = true;

        DeliverEnemyDataToTrigger(spawned);
    }

    List<GameObject> SpawnEnemies(int size)
    {
        var factor = GetPlayerCountMultiplier();
        var totalCost = (float)size;

        var data = EnemySpawnDB.list.Where(d => d.floor == FloorManager.instance.currentFloorName).OrderBy(e => UnityEngine.Random.Range(0f, 1f));
        if (EnemyCandidates != null && EnemyCandidates.Length > 0)
        {
            // 후보가 있으면 Candidate에 들어간 것만 가져옵니다.
            data = data.Where(spawn => EnemyCandidates.Any(go => go.name == spawn.name)).OrderBy(e => UnityEngine.Random.Range(0f, 1f));
        }

        var picked = new List<SpawnData>();
        foreach (var spawn in data)
        {
            picked.Add(spawn);
            // Example: with spawnSize 10 and shuffled entries costing 2 with max 3 and then 1 with
            // max 5, the first leaves 4 and the second reaches -1, so two types are picked.
            totalCost -= spawn.cost * spawn.max;
            if (totalCost <= 0f) break;
        }

        var enemies = new List<SpawnData>();
        // With two players the factor is 1.5, so size 10 gives a budget of 15, and a type with max
        // 3 can appear up to five times, since counts 0 to 4 are all below 4.5.
        var budget = size * factor;
        int tryCount = 0;
        // The 100-draw cap ends the loop even when every picked type is at its cap. The last pick
        // may overshoot the budget, since only budget > 0 is checked.
        while(budget > 0 && tryCount < 100)
        {
            tryCount++;
            var selected = picked[UnityEngine.Random.Range(0, picked.Count)];
            var alreadyHaving = enemies.Count(e => e.name == selected.name);

            if(alreadyHaving >= selected.max * factor)
            {
                continue;
            }
            budget -= selected.cost;
            enemies.Add(selected);
        }
        Debug.Log("tryCount : " + tryCount);
        return enemies.Select(e => SpawnEnemy(e.name, GetSpawnPosition())).ToList();
    }

    public static float GetPlayerCountMultiplier()
    {
        switch(PlayerStatus.instance.activePlayerCount)
        {
            case 0:
                // Zero active players still keeps the budget positive, so the draw loop still
                // runs.
                return 0.001f;
            case 1:
                return 1f;
            case 2:
                return 1.5f;
            case 3:
                return 2f;
            case 4:
                return 2.5f;
            default:
                throw new System.Exception("player count error : " + PlayerStatus.instance.activePlayerCount);
        }
    }

    Vector3 GetSpawnPosition()
    {
        return AreaCalculater.GetRandomPoint(cols);
    }

    GameObject SpawnEnemy(string enemyName, Vector3 position)
    {
        var prefab = Resources.Load<GameObject>(enemyName);

        var enemy = Instantiate(prefab, position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f)));
        // The enemy is parented to the nearest RoomComponent at or above this object.
        enemy.transform.SetParent(GetComponentInParent<RoomComponent>().transform);
        return enemy;
    }

    void DeliverEnemyDataToTrigger(List<GameObject> spawnedEnemy)
    {
        if (checkTrigger == null) return;

        checkTrigger.GetEnemy(spawnedEnemy);
    }
}
