/*
 * Serializable projectile settings: name, randomness, angle delta, shot count, initial distance
 * and facing flag.
 */
using System;

[Serializable]
public struct ProjectileOption
{
    public string projectileName;
    public float randomness;
    public float deltaAngle;
    public int shotCount;
    public float initialDistance;
    public bool faceFront;
}
