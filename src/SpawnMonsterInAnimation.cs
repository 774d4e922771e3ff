/*
 * Spawns monster prefabs at random points inside a circle collider, usually in response to
 * animation events. Each swarm's size is scaled by the player-count multiplier. When the Animator
 * has a "spawnedCount" parameter, spawned monsters are tracked. A coroutine then writes their
 * scaled count back to the Animator, and per-monster caps from the spawn database limit randomly
 * chosen spawns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnMonsterInAnimation : MonoBehaviour
{
    public List<GameObject> monsterPrefabs;
    public List<int> monsterCount;
    public CircleCollider2D spawnPosition;
    public bool limitedCount = false;

    Animator anim;
    bool sendSpawnedCount;
    List<KeyValuePair<GameObject, string>> spawned;
    /// <summary>
    /// Layers that block the line from the circle's centre to a candidate spawn point.
    /// </summary>
    static string[] layers = new string[] { "Map", "DontBlockProjectile" };

    void OnEnable()
    {
        anim = GetComponent<Animator>();
        // Tracking and capping are enabled only when the Animator declares a "spawnedCount"
        // parameter.
        sendSpawnedCount = anim.parameters.Any(p => p.name == "spawnedCount");
        if (sendSpawnedCount)
            spawned = new List<KeyValuePair<GameObject, string>>();
    }

    System.Collections.IEnumerator Start()
    {
        if (!sendSpawnedCount)
            yield break;

        // Updates the count every 0.25 seconds until the component is found disabled.
        while (enabled)
        {
            anim.SetInteger("spawnedCount", GetSpawnedCount());
            yield return new WaitForSeconds(0.25f);
        }
    }

    int GetSpawnedCount()
    {
        spawned.RemoveAll((i) => i.Key == null);
        // Destroyed monsters are pruned first; for example, 4 live monsters with a multiplier of 2
        // give round(4 * 2.5 / 2) = 5.
        return Mathf.RoundToInt((spawned.Count * 2.5f) / EnemyRandomSpawnEvent.GetPlayerCountMultiplier());
    }

    public void SpawnMonsterSwarm(int monsterIndex)
    {
        // -1 picks a random prefab index, so from here SpawnMonster always receives a concrete
        // index.
        if (monsterIndex == -1)
            monsterIndex = Random.Range(0, monsterPrefabs.Count);

        int count = Mathf.RoundToInt(EnemyRandomSpawnEvent.GetPlayerCountMultiplier() * monsterCount[monsterIndex]);
        for (int i = 0; i < count; i++)
            SpawnMonster(monsterIndex);
    }

    /// <summary>
    /// Draws up to 20 points, redrawing whenever the line from the centre hits a blocking layer; if
    /// every check hits, the last redrawn point is returned unchecked.
    /// </summary>
    Vector2 GetSpawnPosition()
    {
        Vector2 v = Random.insideUnitCircle * spawnPosition.radius + (Vector2)spawnPosition.transform.position;
        for (int i = 0; i < 20; i++)
        {
            var cast = Physics2D.LinecastAll(spawnPosition.transform.position, v, LayerMask.GetMask(layers));
            if (cast.Length > 0)
                v = Random.insideUnitCircle * spawnPosition.radius + (Vector2)spawnPosition.transform.position;
            else
                break;
        }
        return v;
    }
    
    /// <summary>
    /// Refuses when no spawn database entry matches the current floor and name, because First
    /// throws. For example, with max 3 and a multiplier of 1.5 the cap is 4.5, allowing five of
    /// that monster. Destroyed monsters still count until GetSpawnedCount prunes them.
    /// </summary>
    bool CanSpawnMore(string monster)
    {
        if (!sendSpawnedCount)
            return true;
        
        SpawnData sd;
        try
        {
            sd = EnemySpawnDB.list.First(spawn => spawn.floor == FloorManager.instance.currentFloorName && spawn.name == monster);
        }
        catch
        {
            return false;
        }
        float maxCount = sd.max * EnemyRandomSpawnEvent.GetPlayerCountMultiplier();
        int thisCount = spawned.Where(s => s.Value == monster).Count();
        return (thisCount < maxCount);
    }

    string GetMonsterName()
    {
        var canSpawn = monsterPrefabs.Select(go => go.name).Where(CanSpawnMore);
        // Orders the allowed names by random keys to pick one; First throws when none is allowed,
        // and SpawnMonster catches and logs that.
        return canSpawn.OrderBy(o => Random.Range(0f, 1f)).First();
    }

    void SpawnMonster(int monsterIndex)
    {
        string monsterName;
        if (monsterIndex == -1)
        {
            try
            {
                monsterName = GetMonsterName();
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                return;
            }
        }
        else
            monsterName = monsterPrefabs[monsterIndex].name;

        Vector2 v = GetSpawnPosition();
        // The prefab is reloaded from Resources by its name, so a matching asset must exist there.
        GameObject prefab = Resources.Load<GameObject>(monsterName);
        GameObject go = Instantiate(prefab, v, Quaternion.identity);
        Stats s = go.GetComponent<Stats>();
        s.AddBuff("Spawned", StatBuff.Spawned);
        // Spawned monsters are parented to the enclosing RoomComponent when there is one.
        var parent = GetComponentInParent<RoomComponent>();
        if (parent != null)
            go.transform.SetParent(parent.transform);

        if (sendSpawnedCount)
            spawned.Add(new KeyValuePair<GameObject, string>(go, monsterName));
    }
}
