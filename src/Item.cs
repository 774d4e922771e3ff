/*
 * Item types built from keyed data tables. GetItem checks the weapon, consumable and accessory
 * tables in that order and builds the matching type, so a key present in several resolves to the
 * first. Weapons take their stats from MonsterDB under the key followed by a level number.
 * Consumables pick their subclass from the type string in their data. Display names come from
 * ItemDescriptionDB.
 */
using UnityEngine;

public abstract class Item {
    public string key;

    public abstract string name { get; }

    protected Item () {}

    /// <summary>
    /// level matters only for weapons; consumables are made with count 1.
    /// </summary>
    public static Item GetItem (string _key, int level) {
        if (WeaponDB.dictionary.ContainsKey (_key)) {
            return new Weapon (_key, level);
        }
        if (ConsumableDB.dictionary.ContainsKey (_key)) {
            return Consumable.GetConsumable (_key);
        }
        if (AccessoryDB.dictionary.ContainsKey (_key)) {
            return new Accessory (_key);
        }
        throw new System.Exception ("Item key not found");
    }

}

public class Weapon : Item {
    public WeaponData data;
    public int weaponLevel;
    public StatStruct stat;

    string _name;
    public Weapon (string _key, int _level = 0) {
        key = _key;

        data = WeaponDB.dictionary[key];
        _name = ItemDescriptionDB.dictionary[key].name;
        // Falls back to the highest defined level not above the request. Asking for level 3 when
        // only key0 and key1 exist checks key3, key2 and key1, and settles on 1. If none from key0
        // up to the request exists, or the level is negative, it throws.
        for (int i = _level; i >= 0; i--) {
            if (MonsterDB.dictionary.ContainsKey (key + i)) {
                weaponLevel = i;
                stat = MonsterDB.dictionary[key + i];
                return;
            }
        }

        throw new System.Exception ("Trying to generate Weapon with no stat");
    }

    /// <summary>
    /// True when stats for the next level exist; Upgrade indexes the next level directly, so
    /// callers check this first.
    /// </summary>
    public bool upgradable {
        get {
            return MonsterDB.dictionary.ContainsKey (key + (weaponLevel + 1));
        }
    }

    public override string name {
        get {
            if (weaponLevel == 0)
                return _name;
            // Level 2 shows as the base name plus " +2"; level 0 shows the bare name.
            return _name + " +" + weaponLevel;
        }
    }

    public void Upgrade () {
        weaponLevel++;
        stat = MonsterDB.dictionary[key + weaponLevel];
    }
}

public abstract class Consumable : Item {
    public enum ConsumableType {
        Potion, Throwable, NoUse
    }
    private string _name;

    protected ConsumableData data;
    public int count;

    protected Consumable () {}

    public override string name {
        get { return _name; }
    }

    public int maxStack => data.maxStack;
    public bool reusable => data.reusable;

    public float useTime => data.useTime;

    public static Consumable GetConsumable (string _key, int _count = 1) {
        var data = ConsumableDB.dictionary[_key];

        // Enum.Parse throws for a type string that names no ConsumableType; NoUse is built by the
        // default branch.
        switch ((ConsumableType) System.Enum.Parse (typeof (ConsumableType), data.type)) {
            case ConsumableType.Throwable:
                return new Throwable {
                    data = data,
                        key = _key,
                        count = _count,
                        _name = ItemDescriptionDB.dictionary[_key].name
                };

            case ConsumableType.Potion:
                return new Potion {
                    data = data,
                        key = _key,
                        count = _count,
                        _name = ItemDescriptionDB.dictionary[_key].name
                };

            default:
                return new NoUse {
                    data = data,
                        key = _key,
                        count = _count,
                        _name = ItemDescriptionDB.dictionary[_key].name
                };
        }
    }
}

public class Accessory : Item {
    public AccessoryData data;
    private string _name;

    public Accessory (string _key) {
        key = _key;

        data = AccessoryDB.dictionary[key];
        this._name = ItemDescriptionDB.dictionary[_key].name;
    }

    public override string name {
        get { return _name; }
    }
}

public class NoUse : Consumable {
    public NoUse () : base () {}
}

public class Potion : Consumable {
    public Potion () : base () {}
}

public class Throwable : Consumable {
    public Throwable () : base () {}

    public string projectile => data.projectile;
    public string useEffect => data.useEffect;
    public float stamina => data.stamina;
}
