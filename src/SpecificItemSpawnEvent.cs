/*
 * When fired, spawns the item named toSpawn at a random point inside the assigned collider, then
 * marks itself done.
 */
using UnityEngine;
using System.Linq;
using Spawn;

public class SpecificItemSpawnEvent : EventObject {

    public string toSpawn;
    public Collider2D collider;

    public override void TriggerEvent() {
        SpawnItem(toSpawn);
        triggered = true;
        alreadyHappened = true;
    }

    /// <summary>
    /// Gold is spawned through the gold spawner as a single coin. Weapon keys are fetched for the
    /// current floor number, and any other key for floor 0. TriggerEvent ignores the returned 0.01
    /// or 0.1.
    /// </summary>
    protected float SpawnItem(string key) {
        if(key == "gold") {
            EffectSpawner.instance.SetGolds(AreaCalculater.GetRandomPoint(collider, true), 1);
            return 0.01f;
        }
        else {
            GameObject item;
            if(WeaponDB.dictionary.Any((data) => (data.Key == key))) {
                int floorNum = FloorManager.instance.FloorNum;
                item = ItemSpawner.instance.GetItem(key, floorNum);
            }
            else { 
                item = ItemSpawner.instance.GetItem(key, 0);
            }
            Vector3 itemPos = AreaCalculater.GetRandomPoint(collider, true);
            item.transform.position = itemPos;
            item.SetActive(true);
            return 0.1f;
        }
    }
}
