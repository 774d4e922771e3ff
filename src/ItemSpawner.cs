using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Makes dropped items from the scene's dropped-item prefab. Returned objects are active; callers
/// place them.
/// </summary>
public class ItemSpawner : MonoBehaviour {
    public static ItemSpawner instance;

    public GameObject droppedItemPrefab;

    void Awake () {
        instance = this;
    }

    public GameObject GetItem (string key, int level) {
        GameObject item = Instantiate (droppedItemPrefab);
        var dropped = item.GetComponent<DroppedItem> ();
        dropped.key = key;
        dropped.level = level;
        dropped.SetItem ();
        item.SetActive (true);
        return item;
    }

    public GameObject GetItem (string key) {
        return GetItem (key, 0);
    }

    // A random weapon at the current floor's level, as floor drops are; the door key is not dropped.
    public GameObject GetWeapon () {
        int level = FloorManager.instance != null ? FloorManager.instance.FloorNum : 0;
        return GetItem (RandomKey (WeaponDB.dictionary.Keys.Where (k => k != "key")), level);
    }

    public GameObject GetAccessory () {
        return GetItem (RandomKey (AccessoryDB.dictionary.Keys));
    }

    static string RandomKey (IEnumerable<string> keys) {
        var list = keys.ToList ();
        return list[Random.Range (0, list.Count)];
    }
}
