using UnityEngine;

/// <summary>
/// Skill component: the first lethal hit leaves the owner standing once.
/// </summary>
public class StrongWill : MonoBehaviour
{
    bool used;

    public bool TryRevive()
    {
        if (used)
            return false;
        used = true;
        return true;
    }
}
