using UnityEngine;

/// <summary>
/// Skills that need a component. Stats.AddEffect finds the method named after the skill key and
/// keeps the component it returns; stat-only skills are in StatBuff.
/// </summary>
public static class SkillAdder
{
    public static Component StrongWill(GameObject owner)
    {
        return owner.AddComponent<global::StrongWill>();
    }
}
