/*
 * Plain data records for consumables, attack settings, the data of a single attack, and
 * accessories. Because these are structs, they are copied on assignment and when passed by value,
 * so changing a field on a copy does not change the original.
 */
using UnityEngine;

public struct ConsumableData
{
    public int maxStack;
    public float useTime;
    public string projectile;
    public string useEffect;
    public float stamina;
    public bool reusable;

    public string type;
}

public struct Attack
{
    public float damageMultiplier;
    public float stunMultiplier;
    public float elementalMultiplier;
    public float shakeTime;
    public string effect;
    public float hitstop;
    public bool ignoreDefense;
    public float knockBack;
}

public struct AttackData
{
    public Stats attacker;
    public Vector2 attackPosition;
    public Vector2 attackDirection;
    public float damageMultiplier;
    public float elementalMultiplier;
    public float damage;
    public float fireDamage;
    public float iceDamage;
    public float lightningDamage;
    public float shakeTime;
    public bool ignoreDefense;
    public float knockBack;
    public float stun;
    public float hitStop;
    public bool enemyOnly;
    public bool repeat;
    public float repeatPerSecond;
}

public struct AccessoryData
{
    public string name;
    public StatStruct spec;    
    public string tag;
}
